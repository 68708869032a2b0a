/*
 * Arcade hi-score row whose score is a float, shown through rmUtil.GetTimeString after truncation
 * to int.
 */
using UnityEngine;
using System.Collections.Generic;
using fastJSON;

public class rmRankScoreArcade : rmRankScore 
{
	protected float m_score;

	public rmRankScoreArcade(float score,int rank,int h , int a,Color c):base(rank,h,a,c)
	{
		m_score = score;
	}

	protected override float AddScore(float y)
	{
		y = AddDetailLine(y,"SCORE",rmUtil.GetTimeString((int)m_score));
		return y;
	}

	public override void LoadFromDictionary(Dictionary<string, object> creator)
	{		
		// Read before the base call, because that call ends in Init and so in AddScore.
		m_score = GetFieldDataFloat("score",creator);
		base.LoadFromDictionary(creator);
	}
}
