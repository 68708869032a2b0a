/*
 * Story hi-score row that shows its integer score in binary.
 */
using UnityEngine;
using System.Collections.Generic;
using fastJSON;

public class rmRankScoreStory : rmRankScore 
{
	protected int m_score;

	public rmRankScoreStory(int score,int rank,int h , int a,Color c):base(rank,h,a,c)
	{
		m_score = score;
	}

	protected string GetScoreString(int v)
	{
		string res = "";

		// Takes up to 16 low bits, most significant first, and stops after the top set bit: 5
		// gives "101" and 0 gives "0".
		for(int i=0;i<16;i++)
		{
			if( (v & 0x01) == 0)
			{
				res = "0" + res;
			}
			else
			{
				res = "1" + res;
			}
			v = v >> 1;
			if(v==0)
			{
				break;
			}
		}

		return res;
	}

	protected override float AddScore(float y)
	{
		y = AddDetailLine(y,"SCORE",GetScoreString(m_score));
		return y;
	}

	public override void LoadFromDictionary(Dictionary<string, object> creator)
	{		
		// Read before the base call, because that call ends in Init.
		m_score = GetFieldDataInt("score",creator);
		base.LoadFromDictionary(creator);
	}
}
