/*
 * Keeps one persistent word and letter-frequency store for two languages. Start loads both
 * languages' letter files and word lists from Resources and sorts letters into rare and semi-rare
 * by frequency. LoadDatabase then points the active fields at language 0 or 1.
 * CreateLetterOccurrenceDict turns the active letter file into running totals, which
 * LetterByOccurrence samples to draw letters in proportion to their frequency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class Dict: MonoBehaviour {
		
		public TextAsset	gameDict;
		public TextAsset	gameDictRU;
		public TextAsset gameDictEN;
		private TextAsset	letters;
		private TextAsset lettersRU;
		private TextAsset lettersEN;
		public Dictionary<string,float> letterOccur;
		public bool loadingDict;
		public List<char> rareLetters;
	public List<char> rareLettersRU;
	public List<char> rareLettersEN;
	public List<char> semirareLetters;
	public List<char> semirareLettersRU;
	public List<char> semirareLettersEN;
	
		
		public static Dict instance = null;
		
		void Start() {
			PreLoadLanguageData();
		}
		
		public void Awake() {
			// The first instance survives scene loads; any later copy destroys its whole object at
			// once.
			if(instance) {
				DestroyImmediate(gameObject);
			} else {
				DontDestroyOnLoad(gameObject);
				instance = this;	
			}
		}
		
		void PreLoadLanguageData() {
		lettersRU = (TextAsset)Resources.Load("Database/RUletters",typeof(TextAsset));
		lettersEN = (TextAsset)Resources.Load("Database/ENletters",typeof(TextAsset));
		gameDictRU = (TextAsset)Resources.Load("Database/RUwords",typeof(TextAsset));
		gameDictEN = (TextAsset)Resources.Load("Database/ENwords",typeof(TextAsset));
		
				float max = 0.05f;
				float min = 0.017f;
				
		rareLettersRU = new List<char>();
		semirareLettersRU = new List<char>();
		List<string> linesRU = new List<string>(lettersRU.text.Split('\n'));
				foreach(string stringLetter in linesRU) {
					// Each line is the letter, one separator character, then its frequency; below
					// 0.017 counts as rare, between 0.017 and 0.05 as semi-rare.
					if(float.Parse(stringLetter.Remove(0,2), CultureInfo.InvariantCulture) < min)
					rareLettersRU.Add(stringLetter.Remove(1)[0]);
					if(float.Parse(stringLetter.Remove(0,2), CultureInfo.InvariantCulture) < max && float.Parse(stringLetter.Remove(0,2), CultureInfo.InvariantCulture) > min)
						semirareLettersRU.Add(stringLetter.Remove(1)[0]);
				}
		
				max = 0.05f;
				min = 0.017f;
		
		rareLettersEN = new List<char>();
		semirareLettersEN = new List<char>();
		List<string> linesEN = new List<string>(lettersEN.text.Split('\n'));
				foreach(string stringLetter in linesEN) {
					if(float.Parse(stringLetter.Remove(0,2), CultureInfo.InvariantCulture) < min)
						rareLettersEN.Add(stringLetter.Remove(1)[0]);
					if(float.Parse(stringLetter.Remove(0,2), CultureInfo.InvariantCulture) < max && float.Parse(stringLetter.Remove(0,2), CultureInfo.InvariantCulture) > min)
						semirareLettersEN.Add(stringLetter.Remove(1)[0]);
				}
		}
		
		public IEnumerator LoadDatabase(int lang) {
			loadingDict = true;
			// loadingDict stays true for one frame before the switch.
			yield return null;
			
			// Language 0 selects the RU sets; 1 and any other value select EN.
			switch(lang) {
			case 0:
				gameDict = gameDictRU;
				letters = lettersRU;
				rareLetters = rareLettersRU;
				semirareLetters = semirareLettersRU;
				break;
			case 1:
				gameDict = gameDictEN;
				letters = lettersEN;
				rareLetters = rareLettersEN;
				semirareLetters = semirareLettersEN;
				break;
			default:
				gameDict = gameDictEN;
				letters = lettersEN;
				rareLetters = rareLettersEN;
				semirareLetters = semirareLettersEN;
				break;
			}
			loadingDict = false;
		}
		
		public void	CreateLetterOccurrenceDict() {
			
			string letter = string.Empty;
			string occur = string.Empty;
			float progress = 0;
			
			letterOccur = new Dictionary<string,float>();
			
			// Each '=' takes the character before it as the letter and the next 7 characters as
			// its frequency; totals accumulate, so a=0.08000 then b=0.01500 store 0.08 and 0.095.
			for(int i = 0; i<letters.text.Length-1; i++ ) {
				if(letters.text[i] == '=') {
					letter = letters.text[i-1]+"";
					for(int j = 0; j<7; j++) {
						occur += letters.text[i+j+1];
					}
					progress+= float.Parse(occur, CultureInfo.InvariantCulture);
					letterOccur.Add(letter,progress);
				}
				letter = string.Empty;
				occur = string.Empty;
			}
		}
		
		public string LetterByOccurrence() {
			
			string outLetter = string.Empty;
			// Returns the first entry whose running total exceeds rand; with totals of 0.08 and
			// 0.095, 0.09 gives b, and any draw at or above the last total yields an empty string.
			float rand = Random.Range(0,1f);
			
			foreach(KeyValuePair<string,float> kv in letterOccur) {
				if(rand < kv.Value) {
					outLetter = kv.Key;
					break;
				}
			}
			return outLetter;
		}
		
}
