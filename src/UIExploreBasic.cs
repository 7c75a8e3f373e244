/*
 * Shows one expedition from a set-off log: the stage name, its progress or result, the start and
 * end times, and a name for each assigned mercenary.
 */
using UnityEngine;

public class UIExploreBasic : UIExplore
{
	[SerializeField] UILabel[] m_ViceLabel;

	private string ViceLabel1
	{
		get
		{
			return m_ViceLabel[0].text;
		}
		set
		{
			m_ViceLabel[0].text = value;
		}
	}

	private string ViceLabel2
	{
		get
		{
			return m_ViceLabel[1].text;
		}
		set
		{
			m_ViceLabel[1].text = value;
		}
	}

	public override void Init (SaveData save,SetOffLog setOffLog)
	{
		// A null log leaves every label as it was.
		if(setOffLog == null)
		{
			return;
		}

		Title1 = setOffLog.StageName;
        FightingProcess fightingProcess = setOffLog.GetLogRecords.FightingProcess;
        bool finish;
        int nowFloor = fightingProcess.NowFloor(out finish);
        string t2;
		// A finished run shows success or failure. An unfinished run shows the current floor
		// followed by the localized Exploring text, so floor 3 gives "3" plus that text.
		if(finish)
		{
            t2 = fightingProcess.IsWin() ? Localization.Get("ExploringSuccess") : Localization.Get("ExploringFail");
        }
		else
		{
			t2 = string.Format("{0}{1}", nowFloor, Localization.Get("Exploring"));
		}
        Title2 = t2;
		ViceLabel1 = setOffLog.StartTime;
		ViceLabel2 = setOffLog.EndTime;
		string[] mercenaryIDs = setOffLog.MercenaryID;
		int count = mercenaryIDs.Length;
		// The loop runs over the log's ID slots, so MercenaryName needs at least that many labels.
		// An empty slot blanks its label; an ID the save cannot find only logs an error and keeps
		// the old text.
		for (int i = 0; i < count; i++)
		{
			if(string.IsNullOrEmpty(mercenaryIDs[i]))
			{
				MercenaryName[i].text = string.Empty;
			}
			else
			{
				Mercenary mercenary = save.FindForceMercenary(mercenaryIDs[i]);
				if(mercenary != null)
				{
					MercenaryName[i].text = FightingData.LogData(mercenary,false,true,false);
				}
				else
				{
					Debug.LogError(string.Format("[{0}] : FindMercenary Error!",mercenaryIDs[i]));	
				}
			}
		}
    }
}
