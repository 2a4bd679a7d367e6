/*
 * Supplies platform storage details: the personal folder path for log files and the license list
 * read from a JSON asset bundled with the app.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Newtonsoft.Json;
using BelriTro.DependencyServices;

namespace BelriTro.Droid.DependencyServices
{
    public class StorageService : IStorageService
    {
        public string GetLogFilePath()
        {
            return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        }

        public IList<LicenseModel> GetLicenseList()
        {
            IList<LicenseModel> result = null;

            // Any failure, such as a missing asset or malformed JSON, is swallowed so the caller
            // gets an empty list instead of an exception.
            try
            {
                var assets = Application.Context.Assets;

                using (var reader = new StreamReader(assets.Open("license_android.json")))
                {
                    //deserialize JSON from file  
                    var dependencyJson = reader.ReadToEnd();

                    if (!string.IsNullOrEmpty(dependencyJson))
                    {
                        result = JsonConvert.DeserializeObject<IList<LicenseModel>>(dependencyJson);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // A null result from an empty file, a JSON null or a caught error becomes an empty
            // list, so callers never receive null.
            return result ?? new List<LicenseModel>();
        }
    }
}
