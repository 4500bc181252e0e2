/*
 * Keeps the user-edited boss per id: its name, a save-time string and its face textures, persisted
 * through PlayerPrefs and a PNG under the persistent data path. Initialize restores only the slot
 * at kBossStartIndex. SetUserBossFace replaces a slot and reloads its images, while
 * loadTexturesFromFile scales the face, makes its corners transparent and splits it into two half
 * sprites. CaptureScreenDie and SaveSharePicture copy screen regions into reused textures after
 * the frame renders.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using PelbeLor.Library;
using PelbeLor.Library.Unity;

public class UserBossManager : PelbeLor.Library.Unity.TMonoSingleton<UserBossManager>
{
    public const int kBossLogicDataId = 1000;
    public const int kFacePictureSize = 256;
    public const int kModelFaceSpriteSize = 230;
    public const string kFaceFileName = "userBossFace";
    public const int kEditModelNum = 3;
    public const int kBossStartIndex = 100;

    private const float m_kMaginValue = 0.3f;
    private const string m_kCurrentUserBossKey = "currentUserBoss";
    private const string m_kUserBossNameKey = "userBossName";
	private const string m_kUserBossSaveTimeKey = "userBossSaveTime";

	private Dictionary<int, string> m_userBossNameDict;
	private Dictionary<int, Sprite[]> m_userBossHalfFaceDict;
    private Dictionary<int, Texture2D> m_userBossFaceDict;
	private Dictionary<int, string> m_userFileSaveTimeDict;

	// 使用フラグ
	private bool m_isUseUserBoss;
	// 敵死亡時のテクスチャ
    private int m_dieTextureWidth; 
    private Texture2D m_dieTexture;
	// シェア読み込みようスプライト
    private Texture2D m_shareTexture;
	// 表示用読み込みスプライト
	private Texture2D m_reSizefaceTexture;
	// ステージ上の表示
	private Transform m_bossModelTrans;
    // スポナーに表示されているユーザー編集ボスのタイプ
    private EditBossType m_currentUserBossType;

    // ====================================
    // 属性
    // ====================================
	public bool IsUseUserBoss
	{
		get { return m_isUseUserBoss; }
	}
	public Texture2D DieTexture 
    {
        get { return m_dieTexture; }
    }

	public Texture2D ShareTexture
	{
		get { return m_shareTexture; }
	}
	public Texture2D ReSizeFaceTexture
	{
		get { return m_reSizefaceTexture; }
	}
    public EditBossType CurrentUserBossType
    {
        get { return m_currentUserBossType; }
    }
     
	/// <summary>現在のユーザーボスのモデルIDを戻す</summary>
    public int CurrentUserBossModelId
    {
        // The model id is the enum value offset by kBossStartIndex, so an EditBossType whose
        // integer value is 2 gives 102.
        get { return (int)m_currentUserBossType + kBossStartIndex; }
    }

    // ====================================
    // Beaviour/function
    // ====================================
	public override void Initialize () {
		m_userBossNameDict = new Dictionary<int, string>();
		m_userFileSaveTimeDict = new Dictionary<int, string>();
		m_userBossHalfFaceDict = new Dictionary<int, Sprite[]>();
		m_userBossFaceDict = new Dictionary<int, Texture2D>();

        // The death snapshot is a square sized from the screen height; a 1000-pixel-tall screen
        // gives a side of 352.
        m_dieTextureWidth = (int)(Screen.height * 0.35211268f);
        m_dieTexture = new Texture2D(m_dieTextureWidth,m_dieTextureWidth, TextureFormat.RGB24, false);
        m_shareTexture = new Texture2D(Screen.width,Screen.height, TextureFormat.RGB24, false);

        m_currentUserBossType = PlayerPrefs.HasKey(m_kCurrentUserBossKey) ? (EditBossType)PlayerPrefs.GetInt(m_kCurrentUserBossKey):EditBossType.None;

		// Keys are the base key with the id appended, so slot 100 reads "userBossName100"; only
		// this one slot is restored here.
		if(PlayerPrefs.HasKey(m_kUserBossNameKey+kBossStartIndex))
		{
			m_userBossNameDict.Add(kBossStartIndex,PlayerPrefs.GetString(m_kUserBossNameKey+kBossStartIndex));
			m_userFileSaveTimeDict.Add(kBossStartIndex,PlayerPrefs.GetString(m_kUserBossSaveTimeKey+kBossStartIndex));
			loadTexturesFromFile(kBossStartIndex);
		}
    }

    public bool IsUserBoss(int id)
    {
        return true;
    }

    // ユーザーフェイスをセット
	public void SetUserBossFace(int id,string name,string time)
    {
        // An existing slot is torn down first: its half-face sprites and their textures are
        // destroyed and all four dictionary entries removed, because the Add calls below throw on
        // a key that is still present.
        if (m_userBossFaceDict.ContainsKey(id))
        {
            foreach (Sprite halfFace in m_userBossHalfFaceDict[id])
            {
                Destroy(halfFace.texture);
                Destroy(halfFace);
            }
            m_userBossFaceDict.Remove(id);
            m_userBossHalfFaceDict.Remove(id);
			m_userBossNameDict.Remove(id);
			m_userFileSaveTimeDict.Remove(id);
		}
		// The name and time are saved before loading, and the time string also forms part of the
		// PNG file name that loadTexturesFromFile opens.
		PlayerPrefs.SetString(m_kUserBossNameKey+id,name);
		PlayerPrefs.SetString(m_kUserBossSaveTimeKey+id,time);
		m_userBossNameDict.Add(id,name);
		m_userFileSaveTimeDict.Add(id,time);
		loadTexturesFromFile(id);
    }

	// ファイルから読み込み
	private void loadTexturesFromFile(int id){
	
		Sprite[] newSprite = new Sprite[2];
		// When no PNG exists for this save time, the bundled UserBossSample texture is used
		// instead.
		string path = Application.persistentDataPath + "/" + kFaceFileName + m_userFileSaveTimeDict[id]+".png";
		Texture2D texture;
		if (File.Exists (path))
        {
            // The 2x2 size is only a placeholder; LoadImage replaces it with the PNG's own
            // dimensions.
            texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            var binary = File.ReadAllBytes(path);
            texture.LoadImage(binary);
		}
        else
        {
            texture = ResourceManager.Instance.Load<Texture2D>("UserBossSample");
        }
        // The shared m_reSizefaceTexture is replaced on every load, so it reflects the slot that
        // was loaded last.
        m_reSizefaceTexture = ScaleTexture(texture, kModelFaceSpriteSize, kModelFaceSpriteSize);

		Texture2D[] newHalfTexture = new Texture2D[2];
		newHalfTexture[0] = new Texture2D (m_reSizefaceTexture.width / 2, m_reSizefaceTexture.height, TextureFormat.ARGB32, true);
		newHalfTexture[1] = new Texture2D (m_reSizefaceTexture.width / 2, m_reSizefaceTexture.height, TextureFormat.ARGB32, true);

		//透過処理
		for (var y = 0; y < m_reSizefaceTexture.height; y++)
		{
			for (var x = 0; x < m_reSizefaceTexture.width; x++)
			{
				// With the 230-pixel width the margin is 69, and the four tests clear the corner
				// triangles where x+y<69, x+y>391, x-y>161 or y-x>161; pixel (10,20) has x+y=30
				// and becomes transparent.
				if (x + y < m_reSizefaceTexture.width * m_kMaginValue ||
					x + y > 1.7f * m_reSizefaceTexture.width ||
					m_reSizefaceTexture.width - x + y < m_reSizefaceTexture.width * m_kMaginValue ||
					x + m_reSizefaceTexture.width - y < m_reSizefaceTexture.width * m_kMaginValue
				)
				{
					m_reSizefaceTexture.SetPixel (x,y, new Color (0, 0, 0, 0));
				}

                // 左右に二つに切る
                if (x < m_reSizefaceTexture.width / 2)
                {
                    newHalfTexture[0].SetPixel(x, y, m_reSizefaceTexture.GetPixel(x, y));
                }
                else
                {
                    newHalfTexture[1].SetPixel(x - m_reSizefaceTexture.width / 2, y, m_reSizefaceTexture.GetPixel(x, y));
                }
			}
		}

		m_reSizefaceTexture.Apply ();

		for (var i = 0; i < 2; i++) {
            // テクスチャ繰り返し回避
            newHalfTexture[i].Apply();
            newHalfTexture[i].wrapMode = TextureWrapMode.Clamp;
			newSprite [i] = Sprite.Create (newHalfTexture [i], new Rect (0, 0, newHalfTexture[i].width, newHalfTexture[i].height), new Vector2 (0.5f, 0.5f));
		}

        // The face dictionary keeps the unscaled source texture, while the half sprites come from
        // the 230-pixel copy.
        m_userBossFaceDict.Add(id, texture);
        m_userBossHalfFaceDict.Add(id, newSprite);
	}

    /// <summary>
    /// Unknown ids give null here and in GetUserBossFace, and an empty string from the name and
    /// save-time getters; the default id is kBossStartIndex.
    /// </summary>
    public Sprite[] GetUserBossHalfFace(int id = kBossStartIndex)
    {
        if (m_userBossHalfFaceDict.ContainsKey(id))
        {
            return m_userBossHalfFaceDict[id];
        }
        else
        {
            return null;
        }
    }
    public Texture2D GetUserBossFace(int id= kBossStartIndex)
    {
        if (m_userBossFaceDict.ContainsKey(id))
        {
            return m_userBossFaceDict[id];
        }
        else
        {
            return null;
        }
    }
    public string GetUserBossName(int id= kBossStartIndex)
    {
        if (m_userBossNameDict.ContainsKey(id))
        {
            return m_userBossNameDict[id];
        }
        else
        {
            return string.Empty;
        }
    }

	public string GetUserBossSaveTime(int id = kBossStartIndex)
	{
		if (m_userFileSaveTimeDict.ContainsKey (id)) {
			return m_userFileSaveTimeDict [id];
		} else {
			return string.Empty;
		}	
	}

	public void startScreenShot(ClawDirection direc)
    {
        StartCoroutine(CaptureScreenDie(direc));
    }
    public Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Each target pixel samples the source bilinearly at u=j/width and v=i/height; for a
        // 230-wide target, column 115 samples u=0.5. The result keeps the source format and has no
        // mipmaps.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }

        result.Apply();
        return result;
    }

    // ====================================
    // Coroutine/function
    // ====================================

    /// <summary>敵死亡時にエフェクト表示=>スクリーンショット=>再表示</summary>
    IEnumerator CaptureScreenDie(ClawDirection direc)
    {
        // Effects and input are hidden before waiting for the end of the frame, so the captured
        // frame shows the scene without them.
        TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.gameObject.SetActive(false);
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.SetActive(false);
        yield return new WaitForEndOfFrame();
        int stepHeight = (int)(Screen.height * 0.413732f);
                                 
        // The capture square is shifted by about a tenth of the screen height toward the claw
        // side. On a 600x1000 screen the side is 352, the bottom edge 413 and the left edge
        // (600-352)/2 ± 99, which gives 223 for kRight and 25 otherwise.
        int step = direc==ClawDirection.kRight?(int)(Screen.height * 0.09904f):-(int)(Screen.height * 0.09904f);
        int stepWidth = (Screen.width - m_dieTextureWidth) / 2+step;
        m_dieTexture.ReadPixels(new Rect(stepWidth, stepHeight, m_dieTextureWidth, m_dieTextureWidth),0,0);
        m_dieTexture.Apply();
        // The same m_dieTexture object goes to both the game UI and the result UI, together with
        // the name of slot kBossStartIndex.
        TMonoSingleton<GameManager>.Instance.gameWorld.GetEffectCreateBox.gameObject.SetActive(true);
        TMonoSingleton<GameManager>.Instance.gameWorld.GetInputSystem.SetActive(true);
        TMonoSingleton<UIManager>.Instance.uiGame.SetUserBossImage(m_dieTexture,GetUserBossName());
        TMonoSingleton<UIManager>.Instance.uiResult.SetUserBossImage(m_dieTexture,GetUserBossName());
    }
	/// <summary>シェア時にスクリーンショットを取る</summary>
    public IEnumerator SaveSharePicture()
    {
        // This has to run as a coroutine; ReadPixels needs the finished frame, which
        // WaitForEndOfFrame provides.
        yield return new WaitForEndOfFrame();
        m_shareTexture.ReadPixels(new Rect(0, 0, Screen.width,Screen.height),0,0);
        m_shareTexture.Apply();
    }
    /// <summary>設定したキャラタイプを保存</summary>
    public void SetCurrentUserBoss(EditBossType oType)
    {
        m_currentUserBossType = oType;
        PlayerPrefs.SetInt(m_kCurrentUserBossKey,(int)m_currentUserBossType);
    }
}
