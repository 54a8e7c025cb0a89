/*
 * Static defaults shared by all code: encryption off and language set to us.
 */
using UnityEngine;

public static class DefaultInfo
{
	public static bool m_Encrypt = false;

	public static Language m_Language = Language.us;
}
