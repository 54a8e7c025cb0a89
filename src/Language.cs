/// <summary>
/// Language of the string table (none: DefaultInfo.m_Language)
/// </summary>
public enum Language
{
	none,
	kr,
	us,
	jp,
	cn,
	tw,
	ru,
	pt,
	es,
	vn,
	th
}
