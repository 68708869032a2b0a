/*
 * Hex training variant of the decimal spawner: a fixed fall speed of 2 and a spawn interval of
 * 1.5, with one hex shot at a time taken in order from m_nums.
 */
using UnityEngine;

public class rmDigitalShotSpawnerTrainingHex : rmDigitalShotSpawnerTrainingDecimal
{
    public rmDigitalShotSpawnerTrainingHex(rmIxlaTecRoundData leveldata) : base(leveldata)
    {

    }

    protected override void UpdateFallRate()
    {
        m_currSpeed = 2.0f;
    }
    protected override void UpdateSpawnTimer()
    {
        m_spawnTimer = 1.5f;
    }

    protected override rmDigitalShot SpawnDigit()
    {
        // Returns null while any shot is active, so only one hex shot is on screen at once.
        if (m_activeList.Count > 0)
            return null;
		rmDigitalShot  shot = null;
		
		 int hex = 0;
		
		// Once m_nums is used up, every later shot gets the value 0.
		if (m_numIdx < m_nums.Length)
        {
            hex = m_nums[m_numIdx++];
			
		}
		Debug.Log("SPAWNING " + hex); 
		
		shot = new rmDigitalShotHex(m_font,3,hex);
		
        return shot;
    }
}
