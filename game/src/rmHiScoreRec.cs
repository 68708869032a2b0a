/// <summary>
/// One stored high-score entry: score, hits, accuracy percentage and difficulty.
/// </summary>
public class rmHiScoreRec
{
	public	int							m_score;
	public	float						m_hits;
	public	float						m_accuracy;
	public	rmIxlaTecDifficultyLevel	m_difficulty;
}
