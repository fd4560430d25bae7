using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UITexture))]
public class UIWebTexture : MonoBehaviour
{
	[SerializeField] UILabel loadingLabel;
	private UITexture texture;
	private string url;
	private bool loaded;

	void Awake()
	{
		texture = GetComponent<UITexture>();
	}

	public void Load(string url)
	{
		// Skips only when this same url has already loaded; a failed or unfinished load leaves
		// loaded false, so the same url is fetched again.
		if(this.url != url || !loaded)
		{
			this.url = url;
			StartCoroutine(LoadImage());
		}
	}

	IEnumerator LoadImage()
	{
		if (loadingLabel)
		{
			loadingLabel.gameObject.SetActive(true);
		}
		WWW www = new WWW(url);
		Debug.Log("Start downloading url => " + url);
		while (!www.isDone) 
		{
			Debug.Log("progress " + www.progress);
			yield return null; // Wait until finished downloading
		}
 
        // On error the loading label stays shown and the texture is unchanged.
        if (!string.IsNullOrEmpty(www.error))
        {
			Debug.LogError(www.error);
			loaded = false;
			www.Dispose();
			yield break;
        }
		if (loadingLabel)
		{
			loadingLabel.gameObject.SetActive(false);
		}

		// This will use the downloaded Texture without storing it as an asset; each read of
		// www.texture makes a new one, so it is read once.
		Texture2D image = www.texture;
		www.Dispose();
		texture.width = image.width;
		texture.height = image.height;
		texture.mainTexture = image;
		loaded = true;
	}
}
