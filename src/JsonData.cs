/*
 * Serializable data for ad slot lists and their ads, plus plain JSON slot shapes. The ad
 * constructors replace a null list with an empty one, so callers can add entries without null
 * checks.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AdJsonFileData
{
	public List<AdSlotData> slotInts = new List<AdSlotData>();

	//【0625】【Json】コンストラクタ追加
	public AdJsonFileData(List<AdSlotData> newSlotIntsData = null)
	{
		// パラメータ初期化
		slotInts = (newSlotIntsData == null)? new List<AdSlotData>(): newSlotIntsData;
	}
}

// リモートデータ用構造体
[Serializable]
public class AdSlotData
{
	public int slotInt;	// スロット番号格納用変数
	public int lastSlotId;	// 最終スロット番号
	public List<AdData> advert = new List<AdData>();

	//【0625】【Json】コンストラクタ追加
	public AdSlotData(int newSlotInt = -1, List<AdData> newAdvert = null)
	{
		// パラメータ初期化
		this.slotInt = newSlotInt;
		// A list that is passed in is kept as given, so the caller and this object share the same
		// list.
		this.advert = (newAdvert == null)? new List<AdData>(): newAdvert;
	}
};

[Serializable]
public class AdData
{
	public char slotChar;
	public string fileName;
	public bool isTextureFileCached = false;
	public bool isTextureReady = false;
	/// <summary>
	/// Starts at -1 until a texture id is assigned.
	/// </summary>
	public int adTextureId = -1;

	public bool isInstalled = false;
	public bool isSelf = false;
	public bool isActive = false;
	public bool isDownloading = false;

	public long lastUpdated = 0;
	public long newUpdateTime = 0;

	public string imgUrl;
	public string adUrl;
	public string packageName;
	
	public AdData(char inSlotChar = '\0')
	{
		this.slotChar = inSlotChar;
	}
}


//テンプレ
[Serializable]
public class JsonFileData
{
	/// <summary>
	/// Neither list has an initializer, so a directly constructed instance holds null for both.
	/// </summary>
	public List<JsonSlotData> slots;//jsonの構造で使われるところ
	public List<JsonSlotData> containers;	
}

[Serializable] 
public class JsonSlotData
{
	public string slotid;
	public long updatetime;
	public bool active;
	
	public string adurl;
	public string imgurl;
}
