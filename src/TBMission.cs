using UnityEngine;

/// <summary>
/// A mission entry with an order number, terms, progress, reward and a starting play point value.
/// </summary>
public class TBMission {
    public int Idx { get; set; }
    public string Sort { get; set; }
    public int OrderNumber { get; set; }
    /// <summary>
    /// Terms, progress and reward each pair a string type with an integer value.
    /// </summary>
    public string TermsType { get; set; }
    public int TermsValue { get; set; }
    public int StartPlayPoint { get; set; }
    public string ProgressType { get; set; }
    public int ProgressValue { get; set; }
    public string RewardType { get; set; }
    public int RewardValue { get; set; }
    public string StringTB { get; set; }
    public string EDescIdx { get; set; }
}
