using UnityEngine;

/// <summary>
/// One tuning option for a car, with its price, tune time, experience values and a float prefab
/// size.
/// </summary>
public class TBCarTunning {
    public string Idx { get; set; }
    public string Car { get; set; }
    public string Type { get; set; }
    /// <summary>
    /// List is a single string, not a collection; any splitting is up to the caller.
    /// </summary>
    public string List { get; set; }
    public int PriceType { get; set; }
    public int Price { get; set; }
    public int TuneTime { get; set; }
    public int TuneLvEXP { get; set; }
    public float PrefabSize { get; set; }
    public int LevelExp { get; set; }

}
