/*
 * Drives a level-select button: the digit shows the level number counted from one, and the sprite
 * shows either the lock or the star count.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour {
	private tk2dSprite 		button;
	public tk2dTextMesh		digit;
	public int				_level=-1;
	public bool				_locked=true;
	
	public	void	SetLock(bool locked)
	{
		if(locked)
		{
			digit.text=string.Empty;
			digit.Commit();
			button.spriteId=button.GetSpriteIdByName("LevelButton4");
		}
		else
		{
			button.spriteId=button.GetSpriteIdByName("LevelButton0");
		}

		_locked=locked;
	}	
	
	public	void	SetLevelNum(int level)
	{
		_level=level;
		digit.enabled=true;
		digit.text=(_level+1).ToString();
		digit.Commit();
	}
	
	public	void	SetStarNum(int star)
	{
		// Stars are clamped to 0..3, which picks LevelButton0 to LevelButton3; LevelButton4 is the
		// locked look.
		star=Mathf.Clamp(star,0,3);
		button.spriteId=button.GetSpriteIdByName("LevelButton"+star);
	}
	
	void Start()
	{
		// The sprite is fetched only here, so the setters rely on Start having run.
		button=GetComponent<tk2dSprite>();
		SetStarNum(0);
	}
}
