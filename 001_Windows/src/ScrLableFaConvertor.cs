/*
 * Rewrites a Text label's content through WordSpliter into rows of wordsNumInRow words, either at
 * Start or from the editor context menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrLableFaConvertor : MonoBehaviour {

	public Text lable;
	public int wordsNumInRow = 8;
	public bool justCallMe;
	private WordSpliter wordSpliter = new WordSpliter();

	// Use this for initialization
	public void Start () {
		if(!lable && GetComponent<Text>()){
			lable = GetComponent<Text>();
		}
		// With justCallMe set, Start only binds the label and leaves its text unchanged.
		if(justCallMe)return;
		string txtNotFa = lable.text;
		lable.text = wordSpliter.SplitTheWord(txtNotFa, wordsNumInRow);
	}
	
	[ContextMenu("ChangeText")]
	public void ChekInputsOnChange () {
		if(!lable && GetComponent<Text>()){
			lable = GetComponent<Text>();
		}
		if(wordSpliter == null){
			wordSpliter = new WordSpliter();
		}
		// The clamp makes every row hold at least one word.
		if(wordsNumInRow < 1) wordsNumInRow = 1;
		string txtNotFa = lable.text;
		lable.text = wordSpliter.SplitTheWord(txtNotFa, wordsNumInRow);
		}
}
