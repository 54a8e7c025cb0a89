using UnityEngine;

/// <summary>
/// One shop entry: what it gives, what it costs and its display order.
/// </summary>
public class TBShop {
    public int Idx { get; set; }
    public string GoodsType { get; set; }
    public int GoodsValue { get; set; }
    public int OrderNumber { get; set; }
    public string PayType { get; set; }
    public int PayValue { get; set; }
    /// <summary>
    /// Sale is a string, not a number or bool.
    /// </summary>
    public string Sale { get; set; }
    public string NameDescIdx { get; set; }
}
