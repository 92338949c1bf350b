/*
 * Reuses track pieces ahead of the player. On coming within distance of "activeTrigger" it moves
 * the next piece one length further along z and activates it; beyond 45 it deactivates the piece
 * before it. The startChange latch allows one swap per pass, cycling indices 1 to Length-1.
 */
using UnityEngine;

public class levelGenerator : MonoBehaviour {
	public GameObject[] levels;
	public float length,distance=5;
	private float zPosition;
	private Vector3 nextPosition;
	int currentLevel,nextLevel;
	bool deActiveTr;
	public float distanceAhead,distanceAhead2;
	public bool startChange;
	void Start () {
		deActiveTr = false;
		currentLevel=1;
		nextLevel=1;
		length =241.2f;
		distance =10;
	}
	void Update () 
	{
		distanceAhead = Vector3.Distance(transform.position,GameObject.Find("activeTrigger").transform.position);
		if (distanceAhead<distance) {
			if(!startChange)
			{
				startChange = true;
				// With four pieces, next goes 2, 3, then wraps to 1 while piece 3 becomes current.
				if (nextLevel < levels.Length-1) {
					nextLevel = nextLevel+1;
					currentLevel = nextLevel-1;
					changeLevel(nextLevel);
				}
				else{
					nextLevel = 1;
					currentLevel=levels.Length-1;
					changeLevel (nextLevel);
				}

			}
		}
		if (distanceAhead>45) {
			if(startChange)
			{
				startChange = false;
				deActiveTr = true;
				if(deActiveTr)
				{
					deActive(currentLevel);
				}
				
			}
		}

	}
	void OnTriggerEnter(Collider obj)
	{
	}

	void changeLevel(int num)
	{
		zPosition += length;
		nextPosition = new Vector3(0,0,zPosition);
		levels[num].transform.position = nextPosition;
		levels[num].SetActiveRecursively(true);
	}
	void deActive(int num)
	{
		if (deActiveTr) {
			levels[num].SetActiveRecursively(false);
		}
		deActiveTr= false;
	}
}
