/*
 * Breaks text into lines of wordNum words and stacks those lines so the last one comes first.
 */
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


public class WordSpliter : MonoBehaviour {

	public string SplitTheWord (string textToSplit, int wordNum = 5) {
		string compile = "";
		string line = "";
		string[] splitWord;
		List<string> AllWords = new List<string>();
		List<string> lines = new List<string> ();
		int numOfWord = 0;
		if (wordNum < 1) wordNum = 1;
		textToSplit = Fa.faConvert(textToSplit); 
	
		// Each single whitespace character splits the text, so two spaces in a row give an empty
		// entry that still counts as a word.
		splitWord = Regex.Split (textToSplit, "[\\s]");
		for (int i = 0; i < splitWord.Length; i++) {
			AllWords.Add (splitWord [i]);
		}
		while(AllWords.Count > 0){
			if(numOfWord<wordNum){
				line += AllWords[0] + " " ;
				AllWords.Remove(AllWords[0]);
				numOfWord++;
				// The line is stored as soon as the last word is taken, because the loop then
				// ends.
				if(AllWords.Count==0) lines.Add(line);
				
			}else{
				// The full line is stored and the counter reset without taking a word, so the next
				// pass starts a new line.
				lines.Add(line);
				numOfWord=0;
				line = "";

			}
		}
		// Lines are joined in reverse order with newlines between them, and each keeps its
		// trailing space. For example, "a b c d e" with wordNum 2 gives "e \nc d \na b ".
		for (int j = 0; j < lines.Count; j++) {
			if (j != (lines.Count - 1)) {
				compile += lines [(lines.Count - 1) - j] + "\n";
			} else {
				compile += lines [(lines.Count - 1) - j];
			}
			
		}
		return compile;
		}
}
