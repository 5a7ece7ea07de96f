/*
 * Draws a jewel sprite built from its type and bonus. The Selected flag is tied to the visibility
 * of a separate highlight renderer, so setting it also shows or hides the highlight.
 */
using UnityEngine;
using Dragon.Models;
using Dragon.Entity;
using Dragon.Databases;
using Dragon.Utillities;

public class JewelController : MonoBehaviour
{
	public SpriteRenderer srJewel;
	public SpriteRenderer srSelect;

	private bool isSelected = false;

	public void ChangeJewel(string type, BonusType bonus)
	{		
		srJewel.sprite = Util.CreateSpriteJewel (type, bonus);	
	}
		
	public bool Selected
	{
		get{ return isSelected;}
		set {
			isSelected = value;
			srSelect.gameObject.SetActive (value);
		}
	}

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
