using UnityEngine;

/// <summary>
/// Plays an interface sound when the button on the same object is clicked. The sound is joined to
/// the button's onClick list once, in Start, after the button's own setup.
/// </summary>
public class PlayUISound : MonoBehaviour
{
	/// <summary>
	/// Name under Sounds/UI/; an empty name plays nothing.
	/// </summary>
	public string audioName = string.Empty;

	void Start()
	{
		UIButton button = GetComponent<UIButton>();
		if (button != null)
		{
			button.onClick.Add(new EventDelegate(Play));
		}
		else if (Debug.isDebugBuild)
		{
			Debug.LogWarningFormat("PlayUISound on {0} has no UIButton to follow", name);
		}
	}

	void Play()
	{
		if (string.IsNullOrEmpty(audioName))
			return;
		Singleton<AudioManager>.Instance.Play(audioName, AudioManager.CategoryType.UI);
	}
}
