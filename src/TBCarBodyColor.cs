using UnityEngine;

/// <summary>
/// String keys for the four body-face colors of one entry.
/// </summary>
public class TBCarBodyColor {

    public string Idx { get; set; }
    public string Front { get; set; }
    public string Side { get; set; }
    public string Back { get; set; }
    public string Top { get; set; }
}
