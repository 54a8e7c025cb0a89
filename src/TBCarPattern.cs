using UnityEngine;

/// <summary>
/// Pairs a text and texture key with integer values for four faces, plus an icon key.
/// </summary>
public class TBCarPattern {

    public string Idx { get; set; }
    public string Text { get; set; }
    public string Texture { get; set; }
    public int Front { get; set; }
    public int Side { get; set; }
    public int Back { get; set; }
    public int Top { get; set; }
    public string Icon { get; set; }
}
