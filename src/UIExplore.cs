/*
 * Abstract base for exploration summary panels. It exposes the first two title labels and the
 * mercenary name labels to subclasses, which fill them in Init.
 */
using UnityEngine;

public abstract class UIExplore : MonoBehaviour
{
	[SerializeField] private UILabel[] m_Title;
	[SerializeField] private UILabel[] m_MercenaryName;

	protected string Title1
	{
		get
		{
			return m_Title[0].text;
		}
		set
		{
			m_Title[0].text = value;
		}
	}

	protected string Title2
	{
		get
		{
			return m_Title[1].text;
		}
		set
		{
			m_Title[1].text = value;
		}
	}

	protected UILabel[] MercenaryName
	{
		get
		{
			return m_MercenaryName;
		}
	}

	public abstract void Init (SaveData save,SetOffLog setOffLog);

}
