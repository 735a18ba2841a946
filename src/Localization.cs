/*
 * Keeps the active translation table and pushes language changes to registered Localize
 * components. SetLocale looks up the JSON for a language code from the platform localization
 * provider. It parses that JSON's array of Key/Value entries into a dictionary, stores it, and
 * calls DoLocalize on every registered text; Value then reads from that dictionary. The DEBUG code
 * instead sets a flag that makes Value return keys unchanged. The language starts from the device
 * language in Awake, and is reloaded from it when the app regains focus with a different code set.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using System.Xml.Serialization;

public class Localization : SSingleton< Localization >
{
    public const LanguageCode DEFAULT_LANGUAGE = LanguageCode.EN;

    /// <summary>
    /// Allow-list used by DeleteForbiddenSymbols. Any character not present in it is dropped.
    /// </summary>
    const string POSSIBLE_SYMBOLS = " абвгдежзийклмнопрстуфхцчшщъыьэюяabcdefghiіўjklmnopqrstuvwxyzАБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890.:,;'\"_(!?)%#+-*/=žšěčřéáíýúóöüäëïŽŠĚČŘÉÁÄÍÝÚÓÖÜËÏâÇçĞğİıîŞşàèûôñ¿¡ãõòìùёåÅæÆżśąńćźęůłŁőűŐŰľťňÕļĒĶĢŅĪĀĻūēķņīāėįųĄĘĖĮŲŪċġÀĊĠÈÙÌÒăţĂÎÂŢêß$£€┐┌œ’";
    const string JAPAN_POSSIBLE_SYMBOLS = " абвгдежзийклмнопрстуфхцчшщъыьэюяabcdefghiіўjklmnopqrstuvwxyzАБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890.:,;'\"_(!?)%#+-*/=žšěčřéáíýúóöüäëïŽŠĚČŘÉÁÄÍÝÚÓÖÜËÏâÇçĞğİıîŞşàèûôñ¿¡ãõòìùёåÅæÆżśąńćźęůłŁőűŐŰľťňÕļĒĶĢŅĪĀĻūēķņīāėįųĄĘĖĮŲŪċġÀĊĠÈÙÌÒăţĂÎÂŢêß$£€┐┌読み込中プレイ接続ログアウト1もつれた糸を解いてます2丘の縁縫し3空っ4雲繕5ボタン付け6絵刺繍入7リ結んで8ビ回9ベル作成0物語書fFに不明なエラーが発生確認から切断Oxご注意くださ！進捗状況保存るは\\更新用ムありネッ検出きせ再試行qこお上手ね名前何とゃ？ゲ評価星数選択。見大変感謝致当社役立ュ:)よろ願vフ送べ友達デギそ他む招待ひ一緒ょう設定サド音楽メニ戻全画面表示D報酬zマティハ森L/パチワク草原毛北極ダ砂漠海惑シヘス天国組モキ近日公開セジャ鍵受取週時間分秒最次へ：補充巻伝助ゴ購人気良格個N目標コ指ぬ集めポ動捕え虫持ちげ自閉じ除、今ぐ旅度や直ざ残使ョ普通式黄金移蜂無事止押終了足外勝利負X魅冒険復活寂玉興味私子猫追下遠どば小Hホ誰失M君思色後走ぞ会迷捜索界隈隠家所部知僕ず愛好言互合束強団幸跡雪鮮嬉驚積地域暖着探客わミ泳ぎ死緊張冗談「」埃ぽ住墓屋ぶソ科道案内笑声暗場輝顔宝貴重訪問話題的ケ食力C菓薬少毎甘必乾土魚悲方教心配飛び水得ぁ果満決胆奥月周勇敢女皆運調来カ急Tオァピ・バ制限以降可能獲請求邪魔敗各念づ!期割引始о舞羽世百競争壮豪華ェズ法彼転町危構起容独創ぱ触完料加費別ナ援ヒ祈ブ超爆弾白特紫覆体(W安闇々先照賞品情jゼ売連倍{}点収同並針向消去字型殊効布正形番広防隣機模寛Pヤ提供妖精牧晶覗便多簡単右風契約本任諦古代夏－聞総員紹介望鏡帆有化ふ増滅替青緑赤青緑初者賊青緑赤青駄骨紡嵐難";
    const string ARA_POSSIBLE_SYMBOLS = "30-30,25-25,35-35,62A-62A,62E-62E,64A-64A,637-637,20-20,627-627,644-644,2E-2E,36-36,37-37,38-38,39-39,31-31,77-77,61-61,69-69,74-74,6E-6E,67-67,6C-6C,65-65,32-32,33-33,6D-6D,5F-5F,73-73,63-63,72-72,62-62,75-75,6F-6F,70-70,79-79,4C-4C,64-64,78-78,68-68,631-631,62C-62C,649-649,645-645,62D-62D,638-638,629-629,21-21,633-633,62F-62F,648-648,641-641,628-628,643-643,A-A,642-642,630-630,632-632,647-647,635-635,639-639,62B-62B,646-646,52-52,59-59,634-634,625-625,71-71,621-621,61F-61F,34-34,2F-2F,63A-63A,636-636,626-626,622-622,64B-64B,41E-41E,43F-43F,438-438,441-441,430-430,43D-43D,435-435,446-446,43B-43B,3A-3A,27-27,66-66,6B-6B,434-434,76-76,2B-2B,54-54,49-49,4D-4D,45-45,55-55,46-46,623-623,41D-41D,439-439,432-432,445-445,437-437,4E-4E,53-53,28-28,60C-60C,D-D,42-42,43C-43C,44-44,48-48,43-43,41-41,47-47,23-23,56-56,29-29,64F-64F,22-22,624-624,2D-2D,7B-7B,7D-7D";

    /// <summary>
    /// Components that are re-localized on each locale change. AddText and RemoveText keep entries
    /// unique.
    /// </summary>
    private List<Localize> texts = new List<Localize>();

    [SerializeField]
    private LanguageCode currentLanguageCode;

    ////Init in SetCurrentLocale()
    Dictionary<string, string> currentLocale;

    /// <summary>
    /// Returns false until a locale has been loaded.
    /// </summary>
    public static bool HasValue(string key) {
        return ( Instance.currentLocale == null ) ? false : Instance.currentLocale.ContainsKey( key );
    }

    static bool isDebug = false;
    /// <summary>
    /// The key is trimmed first. If no table is loaded, the key is missing, or debug mode is on,
    /// the trimmed key itself is returned, so unknown keys show as raw text instead of failing.
    /// </summary>
    public static string Value(string key, bool fixArabic = true) {
        try {
            key = key.Trim();  
        } catch (System.Exception) {
            Debug.LogError("Localization wrong key: " + key + " for lang: " + Instance.currentLanguageCode );
        }

        if ( Instance.currentLocale == null  ||
             !Instance.currentLocale.ContainsKey( key )
             || isDebug
        ) {
            return key;
        }

        string res = Instance.currentLocale[ key ];
        
        
        return res;
    }

    public LanguageCode CurrentLanguage {
        get {
            // NONE falls back to the device language.
            return ( currentLanguageCode == LanguageCode.NONE ) ? SystemLanguageCode : currentLanguageCode;
        }
    }
    

    void Awake() {
        currentLanguageCode = SystemLanguageCode;
        // Loads the table for the device language at startup, so Value works from the first frame
        // after Awake.
        SetSystemLanguage();
    }

    #region Localization
    /// <summary>
    /// Builds the result one character at a time. A null or empty input gives an empty string.
    /// </summary>
    public string DeleteForbiddenSymbols(string str) {
        string result = string.Empty;
        if (string.IsNullOrEmpty(str))
            return result;
        for (int i = 0; i < str.Length;i++)
        {  
			result += POSSIBLE_SYMBOLS.Contains( str[i] ) ? str[i].ToString() : string.Empty;
        }
        return result;
    }

    /// <summary>
    /// The only place the table is replaced. The code and table must be set before Localize,
    /// because components read the new values during DoLocalize.
    /// </summary>
    void SetCurrentLocale(Dictionary<string, string> locale, LanguageCode code) {
        currentLanguageCode = code;
        currentLocale = locale;
        Localize();
    }

    private void Localize() {
        foreach ( Localize localize in texts ) {
            if ( localize != null ) {
                localize.DoLocalize();
            }
            else {
                Debug.Log( "Localization->Localize: texts.element is null" );
            }
        }
    }

    public void AddText( Localize text ) {
        if ( texts.Contains( text ) ) {
            return;
        }
        texts.Add( text );
    }

    public void RemoveText( Localize text ) {
        if ( !texts.Contains( text ) ) {
            return;
        }
        texts.Remove( text );
    }

    void SetDebugLanguage(bool value) {
        isDebug = value;
        Localize();
    }

    public void SetLocale( LanguageCode code ) {

        // The DEBUG code leaves the current table and language code unchanged and only switches
        // Value to returning keys. Any other code clears the flag and re-localizes before loading.
        if ( code == LanguageCode.DEBUG ) {
            SetDebugLanguage( true );
            return;
        }
        else {
            SetDebugLanguage( false );
        }

        string json = string.Empty;
        Dictionary<string, string> localizationDict = PlatformSpecificFactory.GetLocalizationsProvider().LocalizationsDictionary;
        // An unknown code keeps the previous table and language, though debug mode has already
        // been turned off.
        if ( !localizationDict.ContainsKey( code.ToString() ) )
        {
            Debug.Log("No localization for " + code);
            return;
        }

		json = localizationDict [ code.ToString() ];
		JsonData jSonData = JsonMapper.ToObject ( json );

		Dictionary<string, string> loadedLoc = new Dictionary<string, string>();
		// Expects a JSON array of objects with Key and Value fields. A repeated key overwrites the
		// earlier entry.
		for ( int i = 0; i < jSonData.Count; i++ ) {
			loadedLoc[ jSonData[i]["Key"].ToString() ] = jSonData[i]["Value"].ToString();
		}
        SetCurrentLocale( loadedLoc, code );
        
    }
    #endregion 

	public void SetSystemLanguage() {
        SetLocale(SystemLanguageCode);
    }

	/// <summary>
	/// Belarusian, Russian and Ukrainian share RU. Any language not listed falls back to EN.
	/// </summary>
	LanguageCode SystemLanguageCode {
		get {
			SystemLanguage systemLanguge = Application.systemLanguage;
			switch (systemLanguge) {
				case SystemLanguage.Belarusian:
				case SystemLanguage.Russian:
				case SystemLanguage.Ukrainian:
					return LanguageCode.RU;
				case SystemLanguage.English:
					return LanguageCode.EN;
				case SystemLanguage.German:
					return LanguageCode.DE;
				case SystemLanguage.French:
					return LanguageCode.FR;
				case SystemLanguage.Portuguese:
					return LanguageCode.PT;
				case SystemLanguage.Spanish:
					return LanguageCode.ES;
				case SystemLanguage.Japanese:
					return LanguageCode.JA;
				default:
					return LanguageCode.EN;
			}
		}
	}
	bool previousFocusStatus = true;
	/// <summary>
	/// Only a transition from unfocused to focused reloads, and only when the stored code differs
	/// from the device one. For example, DE chosen on an English device switches back to EN on
	/// regaining focus. The flag starts true, so an initial focus event does nothing.
	/// </summary>
	private void OnApplicationFocus (bool focusStatus) {
		if (focusStatus && !previousFocusStatus) {
            if ( currentLanguageCode != SystemLanguageCode ) {
				SetSystemLanguage();
            }
		}
		previousFocusStatus = focusStatus;
	}
}
