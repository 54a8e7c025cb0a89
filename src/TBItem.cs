using UnityEngine;

/// <summary>
/// Describes an item by integer index, type and grade, with an ETC type and three string
/// parameters.
/// </summary>
public class TBItem {

    public int Idx { get; set; }
    public string Type { get; set; }
    public int Grade { get; set; }
    public string ETCType { get; set; }
    public string ETCParam1 { get; set; }
    public string ETCParam2 { get; set; }
    public string ETCParam3 { get; set; }
    public string ETCDescription { get; set; }
    /// <summary>
    /// The event is stored as two strings, type and value. Any numeric value must be parsed by the
    /// caller.
    /// </summary>
    public string ItemEventType { get; set; }
    public string ItemEventValue { get; set; }
    public string StringTB { get; set; }
    /// <summary>
    /// These three fields are string keys held as plain text; this class does not resolve them.
    /// </summary>
    public string NameDescIdx { get; set; }
    public string EDescIdx { get; set; }
}
