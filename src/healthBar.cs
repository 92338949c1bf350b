using UnityEngine;

public class healthBar : MonoBehaviour {
	public GUISkin skin;
	public float barDisplay;
	Vector2 pos = new Vector2(10,130);
	Vector2 size = new Vector2(140,30);
	public Texture2D progressBarEmpty;
	public Texture2D progressBarFull;
	public float bar1;

	void OnGUI()
	{
		// Not drawn in mode 1.
		if (PlayerPrefs.GetInt("mode")!=1) {
		GUI.skin.box.alignment = TextAnchor.MiddleLeft;
		GUI.BeginGroup(new Rect(pos.x,pos.y,size.x,size.y));
		GUI.Box(new Rect(0,0,size.x,size.y),progressBarEmpty);
		
		GUI.skin = skin;
		// The clip group is carDamage pixels wide over a 140-pixel bar, so damage 70 shows half of
		// it.
		GUI.BeginGroup(new Rect(0,0,barDisplay,size.y));
		GUI.Box(new Rect(0,0,size.x,size.y),progressBarFull);
		GUI.EndGroup();
		
		GUI.EndGroup();
		}
	}
	void Update()
	{
		barDisplay = carCollision.carDamage;
		// Turns the 0–140 pixel width into a percentage: 70 gives 50.
		bar1 = 100f*barDisplay/size.x;
	}
}
