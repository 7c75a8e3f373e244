/*
 * Gives serialized objects a string ID, creating a random one on demand while keeping any ID
 * already set unless forced.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class GenerateID : ID
{
	static readonly string[] m_Letter = new string[26] {
		"a", "b", "c", "d", "e", "f", "g", "h", "i",
		"j", "k", "l", "m", "n", "o", "p", "q", "r",
		"s", "t", "u", "v", "w", "x", "y", "z"
	};
	
	[SerializeField]
	string m_ID = string.Empty;

	// 해당 오브젝트 이름
	public abstract string GetName { get; }

	public string ID 
	{
		get{ return m_ID; }
		protected set{ m_ID = value; }
	}

	public void RandomId(string type, bool mandatory = false)
	{
		if( string.IsNullOrEmpty(m_ID) || mandatory )
		{
			// Integer Random.Range excludes its maximum, so the letter index is 0 to 25 and the
			// number is 1 to 99999. For example, type "mob" might give "mob_q4821".
			m_ID = string.Format ("{0}_{1}{2}", type, m_Letter[UnityEngine.Random.Range(0, m_Letter.Length)], UnityEngine.Random.Range (1, 100000));
		}
	}
}
