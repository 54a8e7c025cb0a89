/*
 * Holds string keys for a car's prefab, body-part colors, pattern, window, name board, wheel and
 * tuning entries.
 */
using UnityEngine;

public class TBCarBasicSet {

    public string Idx { get; set; }
    public string Prefab { get; set; }
    public string Color { get; set; }
    public string Front { get; set; }
    public string Side { get; set; }
    public string Back { get; set; }
    public string Top { get; set; }
    public string Pattern { get; set; }
    public string Window{ get; set; }
    public string NameBoard { get; set; }
    public string NameColor { get; set; }
    public string Wheel { get; set; }
    /// <summary>
    /// ColorChange and Tunning are strings like the other fields, so callers must parse them.
    /// </summary>
    public string ColorChange { get; set; }
    public string Tunning { get; set; }
}
