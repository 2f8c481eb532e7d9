/*
 * Picks one of five captain objects for a VisualOfficerRace and makes it the visible one, and
 * reports whether the references it needs are assigned.
 */
using LanleVan.OrionTrail.Inventory;
using UnityEngine;
using UnityEngine.UI;

public class PaletteEditor : MonoBehaviour {

	public GameObject femaleCaptain;
	public GameObject brickCaptain;
	public GameObject captainForeverCaptain;
	public GameObject maleCaptain;
	public GameObject urzanCaptain;

	public Material defaultMaterial;
	public Material createdMaterial;
	public Officer officer;
	public Texture2D defaultTexture;

	/// <summary>
	/// True only when the female, male and Urzan captains, the default material, the officer, the
	/// default texture and an Image on this object are all present.
	/// </summary>
	public bool IsReady
	{
		
		get
		{
			if (femaleCaptain == null)
			{
				return false;
			}
			if(maleCaptain == null)
			{
				return false;
			}
			if (urzanCaptain == null)
			{
				return false;
			}
			if (defaultMaterial == null)
			{
				return false;
			}
			if (officer == null)
			{
				return false;
			}
			if (defaultTexture == null)
			{
				return false;
			}
			if(this.GetComponent<Image>() == null)
			{
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Resolves the race to its captain object, deactivates all five captains, then activates and
	/// returns the chosen one, so it is the only active captain.
	/// </summary>
	public GameObject GetActiveObject(VisualOfficerRace visualOfficerRace)
	{
		GameObject visualOfficerObject = null;

		switch (visualOfficerRace)
		{
			case VisualOfficerRace.Female:
				visualOfficerObject = femaleCaptain;
				break;
			case VisualOfficerRace.Male:
				visualOfficerObject = maleCaptain;
				break;
			case VisualOfficerRace.Urzan:
				visualOfficerObject = urzanCaptain;
				break;
			case VisualOfficerRace.Brick:
				visualOfficerObject = brickCaptain;
				break;
			case VisualOfficerRace.CaptainForever:
				visualOfficerObject = captainForeverCaptain;
				break;
		}

		femaleCaptain.SetActive(false);
		maleCaptain.SetActive(false);
		urzanCaptain.SetActive(false);
		brickCaptain.SetActive(false);
		captainForeverCaptain.SetActive(false);


		visualOfficerObject.SetActive(true);

		return visualOfficerObject;
	}
}
