/*
 * Serializable public fields, set in the Inspector, hold a car's four suspension transforms and
 * its camera viewpoints. Each viewpoint is a CameraLookTarget that groups a camera position, a
 * vehicle angle and a rotate flag.
 */
using UnityEngine;

/// <summary>
/// ボディとエンジンなどのパーツを結合する。パーツ数が多くなったのでクラス化することにした
/// </summary>
public class CarPartsConnection : MonoBehaviour
{
    public Transform m_CarSuspensionFL;
    public Transform m_CarSuspensionFR;
    public Transform m_CarSuspensionRL;
    public Transform m_CarSuspensionRR;

    /// <summary>
    /// Each viewpoint field holds its own CameraLookTarget, serialized inline.
    /// </summary>
    public CameraLookTarget m_Default;
    public CameraLookTarget m_Front;
    public CameraLookTarget m_Side;
    public CameraLookTarget m_Rear;
    public CameraLookTarget m_Top;
    public CameraLookTarget m_NameBoard;
    public CameraLookTarget m_Wheel;
}

/// <summary>
/// パーツ情報をまとめた部分
/// </summary>
[System.Serializable]
public class CameraLookTarget
{
    public Transform m_CameraPosition;
    public float m_VehicleAngle;
    public bool m_Rotate;
}
