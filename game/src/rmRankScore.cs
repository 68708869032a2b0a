/*
 * Builds one hi-score row as a panel of labels: a header with the rank and difficulty, a score
 * line that subclasses supply through AddScore, then hits and accuracy, with each helper returning
 * the y for the next line. A row is filled either from constructor values or from a parsed JSON
 * dictionary through LoadFromDictionary. Its field readers turn a missing or unconvertible field
 * into 0 or into exception text, and it ends by calling Init. rmScoreSound is a child object that
 * plays a sound once after a random 3 to 10 second delay and then deletes itself.
 */
using UnityEngine;
using System.Collections.Generic;
using fastJSON;

public class rmRankScore : rmUiPanel 
{
	protected int m_hits;
	protected int m_acc;
	protected int m_diff;
	protected Color	m_textColor = Color.white;
	protected Color	m_textHeaderColor = Color.gray;

	protected int m_rank = 9999;
	protected string m_strRank = "RANK ";

	public rmRankScore(int rank,int h , int a,Color c):base(540,150,new Color(0.07f,0.2f,0.3f,0.99f)*0.5f)
	{
		m_rank = rank;
		m_hits = h;
		m_acc =a ;
		m_textColor = c;
	}

	public void Init()
	{
		float ypos = 10;
		// Labels copy their values when created, so the fields and SetToOwner must be set before
		// Init; each call adds another full set of labels.
		ypos = AddHeader(ypos, m_strRank + GetRankString(m_rank));
		ypos = AddScore(ypos);
		ypos = AddDetailLine(ypos,"HITS","%" + m_hits.ToString("D"));
		ypos = AddDetailLine(ypos,"ACCURACY","%" + m_acc.ToString("D"));
		
	}

	protected virtual float AddScore(float y)
	{
		y = AddDetailLine(y,"SCORE","DO SCORE");
		return y;
	}

	float AddHeader(float ypos,string str)
	{

		rmUiLabel l = new rmUiLabel(str,540,200,false);
		l.SetPosition(10,ypos);
		l.SetParent(this);
		l.SetFontSize(27);
		l.SetColor(m_textHeaderColor);

		string[] diffStrings = new string[]{"EASY","NORMAL","HARD"};
		// m_diff is only set by LoadFromDictionary, so rows built from the constructor show EASY;
		// values outside 0..2 show no difficulty.
		if(m_diff < diffStrings.Length && m_diff >= 0)
		{
			l = new rmUiLabel(diffStrings[m_diff],540,200,false);
			l.SetPosition(410,ypos);
			l.SetParent(this);
			l.SetFontSize(27);
			l.SetColor(m_textHeaderColor);
		}

		return ypos + 45;
	}

	protected float AddDetailLine(float ypos,string str,string str2)
	{
		rmUiLabel l = new rmUiLabel(str.ToUpper(),540,600,false);
		l.SetPosition(10,ypos);
		l.SetParent(this);
		l.SetFontSize(22);
		l.SetColor(m_textColor);
		if(str2 != null)
		{
			l = new rmUiLabel(str2.ToUpper(),540,600,false);
			l.SetPosition(250,ypos);
			l.SetParent(this);
			l.SetFontSize(22);
			l.SetColor(m_textColor);		
		}

		return ypos + 30;
	}

	protected string GetRankString(int r)
	{

		if(r<1)
		{
			return "None";
		}

		string res = r.ToString();
		// Teens take TH before the digit checks: 11, 12 and 13 become 11TH, 12TH and 13TH, while
		// 21, 22 and 23 become 21ST, 22ND and 23RD.
		if(r > 3 && r<21)
		{
			res += "TH";
		}
		else if(res.EndsWith("1"))
		{
			res+= "ST";
		}
		else if(res.EndsWith("2"))
		{
			res+= "ND";
		}
		else if(res.EndsWith("3"))
		{
			res+= "RD";
		}
		else
		{
			res+= "TH";
		}

		return res;
	}

	public override void Render ()
	{
		base.Render ();
	}

	protected int GetFieldDataInt(string fieldName,Dictionary<string, object> o)
	{
		string str = "dummy";
		int hit = 0;
		
		try
		{
			// A missing key throws and is caught, so the reader returns 0 instead of failing the
			// whole row.
			str = o[fieldName].ToString();
			hit = System.Convert.ToInt32(str);
		}
		catch(System.Exception e)
		{
			str = e.ToString();
		}
		return hit;
	}

	protected float GetFieldDataFloat(string fieldName,Dictionary<string, object> o)
	{
		string str = "dummy";
		float hit = 0;
		
		try
		{
			str = o[fieldName].ToString();
			hit = System.Convert.ToSingle(str);
		}
		catch(System.Exception e)
		{
			str = e.ToString();
		}
		return hit;
	}
	
	protected string GetFieldDataString(string fieldName,Dictionary<string, object> o)
	{
		string str = "dummy";

		try
		{
			str = o[fieldName].ToString();
		}
		catch(System.Exception e)
		{
			// A missing key returns the exception text, which is non-empty, so callers only match
			// exact expected values.
			str = e.ToString();
		}

		return str;
	}

	public void SetToOwner()
	{

		Resize(m_width,m_height,new Color(0.0f,0.6f,0.2f,0.6f));
		m_strRank = "YOU RANK ";
		m_textHeaderColor = Color.blue;

	}
	
	public virtual void LoadFromDictionary(Dictionary<string, object> creator)
	{		
		m_rank = GetFieldDataInt("rank",creator);
		m_hits = GetFieldDataInt("hit",creator);
		m_acc = GetFieldDataInt("acc",creator);
		m_diff = GetFieldDataInt("diff",creator);
		
		string  b = GetFieldDataString("me",creator);
 		// is this me ?
		if(!string.IsNullOrEmpty(b))
		{
			if(b.Equals("true"))
		 	{
		 		SetToOwner();
		 	}
		 	else
		 	if(b.Equals("draebder"))
		 	{
		 		rmScoreSound s = new rmScoreSound();
				s.SetParent(this);
		 	}
		}
		
		Init();

	}
}


public class rmScoreSound : rmUiObject
{
	float	m_time;

	public rmScoreSound()
	{
		m_time = rmUtil.RandRange(3,10);
	}

	public override void Update(float dt)
	{
		m_time -= dt;
		if(m_time < 0)
		{
			rmIxlaTecGame.PlayNot();
			DeleteMe();
		}
	}
}
