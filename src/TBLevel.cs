using UnityEngine;

/// <summary>
/// Keeps three level tracks side by side: user level, car tune level and car port level, each with
/// its own exp or terms fields.
/// </summary>
public class TBLevel {

   public int UserLevel{ get; set; }
   public int UserLevelExp { get; set; }
   public float UserLevelStuntScorePlusRatio { get; set; }
   public float UserLevelEmblemScorePlsuRatio { get; set; }
   /// <summary>
   /// User and car tune levels each pair a string event type with an integer event value. Ratio
   /// fields are floats, so fractional multipliers are possible.
   /// </summary>
   public string UserLevelEventType{ get; set; }
   public int UserLevelEventValue{ get; set; }
   public int CarTuneLevel{ get; set; }
   public int CarTuneLevelExp { get; set; }
   public float CarTuneTimeRatio { get; set; }
   public float CarTuneGoldRatio { get; set; }
   public string CarTuneLevelEventType { get; set; }
   public int CarTuneLevelEventValue { get; set; }
   public int CarPortLevel { get; set; }
   public int CarPortTermsUserLevel { get; set; }
   public int CarPortTermsGold { get; set; }
   public int CarPortTermsRuby { get; set; }
   public int CarPortCarHaveMax { get; set; }
}
