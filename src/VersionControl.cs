using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class VersionControl : MonoBehaviour {

	public Text verText;
	// Use this for initialization
	void Start () {
		StartCoroutine (CheckVersion ());
		verText.text = "ver. "+Application.version;
	}


	IEnumerator CheckVersion(){

		while (true) {

			string URL = WWWHelper.GameURL+string.Format("currentVersion{0}.txt",Info.Platform);

			WWW currentVersion = new WWW (URL);

			yield return currentVersion;

			if (currentVersion.error==null) {

				int currentBuild = VerToBuild(currentVersion.text);
				int myBuild = VerToBuild(Application.version);

				if (currentBuild>myBuild){

					WWW whatsNew = new WWW(WWWHelper.GameURL+"whatsnew.txt");
					yield return whatsNew;

					Debug.LogWarning(whatsNew.text);

					string newText = whatsNew.error==null ? " "+whatsNew.text : string.Empty;
					whatsNew.Dispose();
					string text = string.Format("Доступна новая версия приложения ({0}).{1} Обновить?",currentVersion.text,newText);

					Windows.GetWindow<WindowDialog>().OpenQuestion(text,()=>{

						#if UNITY_ANDROID && !UNITY_EDITOR
						Application.OpenURL("market://details?id=com.JalbeTec.valerun3D");
						#elif UNITY_IOS
						Application.OpenURL("https://apps.apple.com/us/app/craftyrun/id1383655183");
						#endif

					},null);

				}
			}

			currentVersion.Dispose();
			yield return new WaitForSeconds(120);
		}



	}

	int VerToBuild(string ver){

		int result = 0;
		string[] split = ver.Split ('.');
		for (int i = 0; i < split.Length; i++) {
			result += int.Parse(split[i]) * (int)Mathf.Pow(100,3-i);
		}
		return result;
	}

}
