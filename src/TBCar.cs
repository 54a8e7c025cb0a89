/*
 * A property bag for one car entry: base value, maximum and a float unit for each of five stats,
 * plus price and play point data.
 */
using UnityEngine;

public class TBCar {

    public int Idx { get; set; }
    public string Type { get; set; }
    public int PlayPoint { get; set; }
    public int PriceType { get; set; }
    public int Price { get; set; }
    /// <summary>
    /// Each stat has its paired Max and Unit values. Nothing in this class checks that a value
    /// stays within its maximum.
    /// </summary>
    public int Speed { get; set; }
    public int SpeedMax { get; set; }
    public int Handling { get; set; }
    public int HandlingMax { get; set; }
    public int Safety { get; set; }
    public int SafetyMax { get; set; }
    public int Stunt { get; set; }
    public int StuntMax { get; set; }
    public int Emblem { get; set; }
    public int EmblemMax { get; set; }
    public float SpeedUnit { get; set; }
    public float HandlingUnit { get; set; }
    public float SafetyUnit { get; set; }
    public float StuntUnit { get; set; }
    public float EmblemUnit { get; set; }
}
