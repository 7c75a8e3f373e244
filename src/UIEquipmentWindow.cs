/*
 * Window controller that builds the equipment UI from a resource prefab when none exists and
 * passes it the mercenary provider stored by SetMercenaryAction. Each show calls Init with
 * whatever provider was last stored. Hiding destroys the content object; Unity's null check then
 * treats it as null, so the next show builds it again.
 */
using System;
using UnityEngine;

public class UIEquipmentWindow : UIWindowController
{
	public delegate Mercenary GetMercenary ();

	public const string path = "UILocal/UIEquipment";
	UIEquipment content;
	UIPanel panel;
	GetMercenary m_GetMercenary;

	public void SetMercenaryAction (GetMercenary action)
	{
		m_GetMercenary = action;
	}

	protected override void onShow ()
	{	
		if(content == null)
		{
			GameObject go = uiManager.InstantiateContent(Resources.Load<GameObject>(path),GetType().FullName);
			if(go != null)
			{
				content = go.GetComponent<UIEquipment>();
			}
			if(content != null)
			{
				panel = content.GetComponent<UIPanel>();
				content.Init(m_GetMercenary);
			}
		}
		else
		{
			content.Init(m_GetMercenary);
		}
	}

	protected override void onHide ()
	{
		if(content != null)
		{
			Destroy();
		}
	}

	/// <summary>
	/// The incoming value is not used; the point menu depth always comes from the top layer.
	/// </summary>
	protected override void onSetDepth (int value)
	{
		if(content != null)
		{
			content.SetPointMenuDepth(LayerToDepth(UILayerType.Top));
		}
	}

	protected override UIPanel Panel
	{
		get
		{
			return panel;
		}
	}

	public override void Destroy ()
	{
		if(content != null)
		{
			UnityEngine.Object.Destroy(content.gameObject);
		}
	}

	public override UIAnimation uiAnimation ()
	{
		return UIAnimation.Get(content.gameObject);
	}
}
