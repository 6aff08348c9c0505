/// <summary>
/// Background music; each name is a clip under Resources Audio/Music.
/// </summary>
public enum MusicType
{
	m_ingame,
	m_basketball,
	m_shootgallery,
	m_balloondarts,
	m_frogleap,
	m_goingnuts,
	m_dollcatcher,
	m_coinpusher,
	m_rollerball
}
