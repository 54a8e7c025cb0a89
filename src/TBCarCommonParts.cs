using UnityEngine;

/// <summary>
/// A typed entry that pairs an object key with a texture key.
/// </summary>
public class TBCarCommonParts {
    public string Idx { get; set; }
    public string Type { get; set; }
    public string Object{ get; set; }
    public string Texture{ get; set; }

}
