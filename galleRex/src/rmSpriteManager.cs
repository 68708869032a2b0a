/*
 * Creates a 2D sprite, places it, loads its animation and attaches it to a parent.
 */
using UnityEngine;


public class rmSpriteManager : rmSingleton<rmSpriteManager>
{
	/// <summary>
	/// A null animation name returns null before any sprite is created. The depth value becomes the
	/// z position.
	/// </summary>
	public static rmSprite2d CreateSprite2d(float x, float y, Transform parent, 
		string strAnimName, float animRate, rmSpriteAnim.Handle handle=rmSpriteAnim.Handle.TopLeft, int depth = 1){

		if(strAnimName == null)
			return null;

		rmSprite2d sprite = rmObj.New<rmSprite2d>();
		if (null != sprite)
		{
			sprite.transform.position = new Vector3(x, y, depth);
			sprite.LoadAnim(strAnimName, false);
			sprite.SetAnimFrameRate(animRate);
			sprite.SetHandle(handle);
			sprite.SetParent(parent);
		}
		return sprite;
	}
}
