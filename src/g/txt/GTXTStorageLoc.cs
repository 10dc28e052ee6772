/*
 * Holds the localized strings for one language, filled by TxtComplete from parsed rows and keyed
 * by id. Get looks up a string, turns escaped "\n" sequences into line breaks and optionally
 * formats arguments into it. The language comes from DeviceInfo through InitLanguage and is kept
 * in a static field that GetLanguage and IsChinese read. TxtComplete also publishes the storage
 * through the static Instance.
 */
using System;
using System.Collections.Generic;
using g.txt;
using UnityEngine;

public class GTXTStorageLoc : GTXTStorage
{
    public enum ELanguage
    {
        en,
        zh,
        zh_tw,
        jp,
        ko,
        fr,
        ru,
        de,
        ar
    }
	
    public static GTXTStorageLoc Instance = null;
    public Dictionary<string,TXTFactory.TXTloc> mDataDic = new Dictionary<string, TXTFactory.TXTloc>();
	
	private static ELanguage languageType;

    #region Init & Getter
	
	// Method for GTXTStorage
    public override void TxtComplete(List<TxtRow> dataList)
    {
        foreach (var data in dataList)
        {
            TXTFactory.TXTloc row = data as TXTFactory.TXTloc;
            // Rows of any other type are skipped.
            if (row == null)
            {
                continue;
            }

            // DataDic에 등록된 id값과 중복된 Data가 있는지 확인.
            if (mDataDic.ContainsKey(row.id) == false)
            {
                // The first row for an id is kept; later rows with the same id are logged and
                // dropped.
                mDataDic.Add(row.id, row);
            }
            else
            {
                Debug.Log("Found DUPLICATE id: "+row.id);
            }
        }
        // Instance stays null until a file has been parsed into this storage.
        Instance = this;
    }

    #endregion

    private static string CleanStr(string str)
    {
        if (str.IndexOf("\\n") != -1)
        {
            str = str.Replace("\\n", "\n");
            while (str.IndexOf("\\n") != -1)
            {
                str = str.Replace("\\n", "\n");
            }
        }
        return str;
    }

    public string Get(string id, params object[] objs)
    {
        if (mDataDic.ContainsKey(id))
        {
            TXTFactory.TXTloc loc = mDataDic[id];
            string text = CleanStr(loc.val);
            // Without arguments the text is returned as is, so braces in it are not parsed by
            // string.Format.
            if (objs == null || objs.Length == 0)
            {
                return text;
            }
            return string.Format(text, objs);
        }
        Debug.Log("Not found loc string for id = " + id);
        // A missing id returns the id itself, e.g. Get("btn_ok") yields "btn_ok".
        return id;
    }
	
	// Method has initialize language for load localization path.
	public static ELanguage InitLanguage()
    {
		// Until this runs, GetLanguage returns the field's default, en.
		languageType = DeviceInfo.GetLanguage();
		return languageType;
    }

    public static ELanguage GetLanguage()
    {
        return languageType;
    }

    public static bool IsChinese()
    {
        // Only zh counts, so zh_tw returns false.
        return (GTXTStorageLoc.GetLanguage() == ELanguage.zh);
    }
}

namespace g.txt
{
    public class TxtRow : ICloneable {
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
