/*
 * Loads localization rows from a file path or from a Unity Resources TextAsset. Both pass a
 * delegate that copies the first two fields of each line into a clone of the TXTloc template as id
 * and val. GTXTStorage.ReadTXT builds the rows from the bytes and hands them to the storage's
 * TxtComplete.
 */
using UnityEngine;

namespace g.txt
{
    public abstract class TXTFactory
    {
        public static void Load(string path, GTXTStorage storage, TXTloc gtxt)
        {
            ReadRowExecuter executer = (row, fieldsName, data) =>
            {
                TXTloc datum = (TXTloc)row;
                datum.id = data[0];
                datum.val = data[1];
            };
            GTXTStorage.ReadTXT(path, storage, gtxt, executer);
        }
		
        public static void ResourcesLoad(string resourcePath, GTXTStorage storage, TXTloc gtxt)
        {
            ReadRowExecuter executer = (row, fieldsName, data) =>
            {
                TXTloc datum = (TXTloc)row;
                datum.id = data[0];
                datum.val = data[1];
            };
            
			var asset = Resources.Load<TextAsset>(resourcePath);
            var data = asset.bytes;
            GTXTStorage.ReadTXT(data, storage, gtxt, executer);
            // The TextAsset is released once ReadTXT has returned, after its bytes have been
            // parsed into rows.
            Resources.UnloadAsset(asset);
        }

        #region Nested type: TXTloc
        public class TXTloc : TxtRow {
            public string id{ get; set; }
            public string val{ get; set; }
        }
        #endregion
    }
}
