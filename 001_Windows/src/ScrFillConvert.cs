/*
 * Reveals FullTxt on this object's Text one character per step, reconverting the label after each
 * step, and fires Finish once every character is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

	public class ScrFillConvert : MonoBehaviour {
		private ScrLableFaConvertor Converter;
		public string FullTxt = "Welcome";
		private string NowTxt = "";
		private Text txt;
		public float TimeDelayFill = 0.5f;
		public UnityEvent Finish;
		public bool SetStart=false;
		// Use this for initialization
		void Start () {
			if(SetStart==true){
				PlayChangeTxt();
			}
		}
		public void PlayChangeTxt(){
			// Components are fetched on every play, so the reveal works even when Start did not
			// trigger it.
			Converter=GetComponent<ScrLableFaConvertor>();
			txt=GetComponent<Text>();
			NowTxt="";
			StartCoroutine(ChangeTxt());		
		}
		IEnumerator ChangeTxt(){
			for(int i=0;i<FullTxt.Length;i++){
				NowTxt+=FullTxt[i];
				// NowTxt keeps the raw text, so each step overwrites the label with it and then
				// converts it again.
				txt.text=NowTxt;
				Converter.Start();
				// Spaces add no delay, so a space appears together with the next letter.
				if(FullTxt[i] != ' '){
					yield return new WaitForSeconds(TimeDelayFill);
				}
			}
			Finish.Invoke();
		}
	}
