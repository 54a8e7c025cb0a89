using UnityEngine;

/// <summary>
/// Maps an index string to a type string.
/// </summary>
public class TBColorSet {

    public string Idx { get; set; }
    public string Type { get; set; }
}
