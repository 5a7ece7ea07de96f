/*
 * Renders a stone and its optional gift. ChangeStone hides the gift sprite and shows it again with
 * a gift sprite only for a positive giftId, then always rebuilds the stone sprite from type, level
 * and gift. EffectStone plays the crack sound and spawns the EFFECT_STONE prefab at the given
 * position, destroying it after Constants.EffectStoneDuration.
 */
using UnityEngine;
using Dragon.Models;
using Dragon.Entity;
using Dragon.Databases;
using Dragon.Utillities;
using Dragon.Sounds;

public class StoneController : MonoBehaviour
{
	public SpriteRenderer srStone;
	public SpriteRenderer srGift;

    public void ChangeStone(string type, int level, int giftId)
    {
    	Util.hide(srGift.gameObject);
        if (giftId > 0)
        {
            Util.show(srGift.gameObject);
            srGift.sprite = Util.CreateSpriteGift(giftId);
        } 
        srStone.sprite = Util.CreateSpriteStone(type, level, giftId);
    }

    public void EffectStone(Vector3 position)
    {
        GGSoundManager.getInstance().playSFX(Sounds.CRACK);
        GameObject go = Instantiate(
            Util.createPrefabEffect(Constants.EFFECT_STONE),
            position,
            Quaternion.identity
            ) as GameObject;
        Destroy(go, Constants.EffectStoneDuration);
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
