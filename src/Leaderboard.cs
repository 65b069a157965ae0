using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System.Linq;

/// <summary>
/// This shows places 1 to 5 from the Parse "Score" class: each row's name, its wins, and a profile
/// picture loaded from its pic_url.
/// </summary>
public class Leaderboard : MonoBehaviour {
	
	public Texture back_texture;		// store background texture
	public float width;					// store width of background
	public float height;				// store height of background
	
	public GameObject pic1;				// store the pic of the person occupying 1st place
	public GameObject pic2;				// store the pic of the person occupying 2nd place
	public GameObject pic3;				// store the pic of the person occupying 3rd place
	public GameObject pic4;				// store the pic of the person occupying 4th place
	public GameObject pic5;				// store the pic of the person occupying 5th place
	
	public GUIText wins1;				// store the amount of wins person in 1st place has
	public GUIText wins2;				// store the amount of wins person in 2nd place has
	public GUIText wins3;				// store the amount of wins person in 3rd place has
	public GUIText wins4;				// store the amount of wins person in 4th place has
	public GUIText wins5;				// store the amount of wins person in 5th place has
	
	public GUIText name1;				// store the name of person in 1st place has
	public GUIText name2;				// store the name of the person in 2nd place has
	public GUIText name3;				// store the name of the person in 3rd place has
	public GUIText name4;				// store the name of the person in 4th place has
	public GUIText name5;				// store the name of the person in 5th place has
	
	// needs other temp variables to retrieve data asycnchronously in the proper
	// way without unity errors
	string tempPicUrl1;
	string tempPicUrl2;
	string tempPicUrl3;
	string tempPicUrl4;
	string tempPicUrl5;
	
	string tempName1;
	string tempName2;
	string tempName3;
	string tempName4;
	string tempName5;
	
	string tempWins1;
	string tempWins2;
	string tempWins3;
	string tempWins4;
	string tempWins5;
	
	bool changedPics;		// flag for the profile pics being changed
	
	public GUIStyle style_small;	// style for text

	
	// Use this for initialization
	void Start () {
		changedPics = false; // flag for the profile pics being changed
		
		// get the top 5 scores using queries
		var query1 = ParseObject.GetQuery("Score").WhereEqualTo("place", 1);
		// Each place has its own query on the stored place field. FirstAsync returns one matching
		// row, so if two rows share a place only one of them is shown.
		var query2 = ParseObject.GetQuery("Score").WhereEqualTo("place", 2);
		var query3 = ParseObject.GetQuery("Score").WhereEqualTo("place", 3);
		var query4 = ParseObject.GetQuery("Score").WhereEqualTo("place", 4);
		var query5 = ParseObject.GetQuery("Score").WhereEqualTo("place", 5);
		
		
		// retrieve query 1
		query1.FirstAsync().ContinueWith(task1 => {
			// The continuation runs off Unity's main thread, so it only writes strings, and Update
			// copies them into the GUIText objects. Wait returns at once because the query task
			// has already finished, but it rethrows if the query failed, and this place's fields
			// then stay null.
			task1.Wait();
			ParseObject Score = task1.Result;
			// store query information in temp variables
			tempPicUrl1 = Score.Get<string>("pic_url");
			tempName1 = Score.Get<string>("name");
		    tempWins1 = Score.Get<int>("wins").ToString();
		});
		// retrieve query 2
		query2.FirstAsync().ContinueWith(task2 => {
			task2.Wait();
			ParseObject Score = task2.Result;
			// store query information in temp variables
			tempPicUrl2 = Score.Get<string>("pic_url");
			tempName2 = Score.Get<string>("name");
		    tempWins2 = Score.Get<int>("wins").ToString();
		});	
		// retrieve query 3
		query3.FirstAsync().ContinueWith(task3 => {
			task3.Wait();
			ParseObject Score = task3.Result;
			// store query information in temp variables
			tempPicUrl3 = Score.Get<string>("pic_url");
			tempName3 = Score.Get<string>("name");
		    tempWins3 = Score.Get<int>("wins").ToString();
		});
		// retrieve query 4
		query4.FirstAsync().ContinueWith(task4 => {
			task4.Wait();
			ParseObject Score = task4.Result;
			// store query information in temp variables
			tempPicUrl4 = Score.Get<string>("pic_url");
			tempName4 = Score.Get<string>("name");
		    tempWins4 = Score.Get<int>("wins").ToString();
		});
		// retrieve query 5
		query5.FirstAsync().ContinueWith(task5 => {
			task5.Wait();
			ParseObject Score = task5.Result;
			// store query information in temp variables
			tempPicUrl5 = Score.Get<string>("pic_url");
			tempName5 = Score.Get<string>("name");
		    tempWins5 = Score.Get<int>("wins").ToString();
		});
	}
	
	
	// Update is called once per frame
	void Update () {	
		
		// display the name and wins in the guitext
		name1.text = tempName1;
		name2.text = tempName2;
		name3.text = tempName3;
		name4.text = tempName4;
		name5.text = tempName5;
		
		// Names and wins are copied on every frame, so each place appears as soon as its own query
		// finishes, in any order. Until then its text is null.
		wins1.text = tempWins1;
		wins2.text = tempWins2;
		wins3.text = tempWins3;
		wins4.text = tempWins4;
		wins5.text = tempWins5;
		
		// if the pics haven't been changed, change the pics
		if ((changedPics == false) && (tempPicUrl1 != null) && (tempPicUrl2 != null) 
			&& (tempPicUrl3 != null) && (tempPicUrl4 != null) && (tempPicUrl5 != null)) {
			// Pictures wait until all five URLs have arrived, and the flag keeps the coroutine
			// from starting again on later frames.
			changedPics = true;
			StartCoroutine("ChangePics");	
		}

	}
	
	// coroutine that only waits for one second
	IEnumerator ChangePara(string name, string link, string wins, int place) {
		yield return new WaitForSeconds(1f);
	}
	
	// coroutine to change the profile pic in the background of the leaderboard
	IEnumerator ChangePics() {
		// Downloads run one after another, first place first. Each yield resumes only when that
		// download has completed.
		WWW www1 = new WWW(tempPicUrl1);
		yield return www1;
		pic1.guiTexture.texture = www1.texture;
		
		
		WWW www2 = new WWW(tempPicUrl2);
		yield return www2;
		pic2.guiTexture.texture = www2.texture;

		WWW www3 = new WWW(tempPicUrl3);
		yield return www3;
		pic3.guiTexture.texture = www3.texture;

		
		WWW www4 = new WWW(tempPicUrl4);
		yield return www4;
		pic4.guiTexture.texture = www4.texture;

		
		WWW www5 = new WWW(tempPicUrl5);
		yield return www5;
		pic5.guiTexture.texture = www5.texture;
	}
	
	/// <summary>
	/// The Back button sits at Screen.height/2 + height and is offset left by width/1.5. With width
	/// 300 on a 960-wide screen, x is 480 - 200 = 280.
	/// </summary>
	void OnGUI() {
		// display the "Back" button
		if (GUI.Button (new Rect(Screen.width/2-width/1.5f,Screen.height/2+height,200,100), back_texture, style_small)) {
			// go back to the main menu screen
			Application.LoadLevel("Menu");
		}
	}
}
