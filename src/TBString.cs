using UnityEngine;

/// <summary>
/// A localized text entry keyed by a string Idx.
/// </summary>
public class TBString
{

    public string Idx { get; set; }
    /// <summary>
    /// One string column per region code, from KR through TH. Atlas and Image follow them as extra
    /// string columns.
    /// </summary>
    public string KR { get; set; }
    public string US { get; set; }
    public string JP { get; set; }
    public string CN { get; set; }
    public string TW { get; set; }
    public string RU { get; set; }
    public string PT { get; set; }
    public string ES { get; set; }
    public string VN { get; set; }
    public string TH { get; set; }
    public string Atlas { get; set; }
    public string Image { get; set; }
    public string Dscription { get; set; }
}
