using UnityEngine;

/// <summary>
/// A key and its value, both strings; callers that need a number must parse value.
/// </summary>
public class TBGameSet {

    public string Idx { get; set; }
    public string value { get; set; }
}
