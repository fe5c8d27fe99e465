/*
 * Keeps two ES2 save files, one for application-wide values and one for user progress, and
 * addresses each value by a string tag. Readers and writers for each file are created lazily on
 * first use and cached in static fields. Every call shares them until a Save, Clear or Overwrite
 * call disposes and nulls them. Writes build up on the cached writer, and SaveApplicationData or
 * SaveUserData calls its Save before disposal; a user save also stamps play time, save time and
 * device name. Raw byte access lets a whole user file be exported, replaced, or summarized into a
 * SaveFileInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
    public class SaveDataMgr
    {
        const string applicationKey = "ApplicationData";
        public const string userdataKey = "UserData";

        /// <summary>
        /// Cached reader and writer per file, where null means not yet opened or already disposed,
        /// and each accessor recreates on null. A reader is opened only if its file exists, while a
        /// writer is created whether or not the file exists.
        /// </summary>
        static ES2Reader applicationReader = null;
        static ES2Reader userReader = null;
        static ES2Writer applicationWriter = null;
        static ES2Writer userWriter = null;
        /// <summary>
        /// Built once by GetES2Settings and handed to every reader, writer and raw load in this
        /// class that passes settings.
        /// </summary>
        static ES2Settings settings = null;
        /// <summary>
        /// Read only when the settings object is first built, so the value at first file access
        /// decides encryption for every later call.
        /// </summary>
        static bool encrypt = false;

        static ES2Settings GetES2Settings()
        {
            if (settings == null)
            {
                settings = new ES2Settings();

                // ES2 암호화 관련.
                if (encrypt == true)
                {
                    // Encryption options are set only when encrypt is true; otherwise the settings
                    // keep their defaults.
                    settings.encrypt = true;
                    settings.encryptionType = ES2Settings.EncryptionType.AES128;
                    settings.encryptionPassword = "ENCRYPTION_PASSWORD";
                }
            }

            return settings;
        }

        /// <summary>
        /// Returns false with data left at default(T) when the application file does not exist or
        /// lacks the tag; otherwise it reads the tagged value as T. The missing-file check runs
        /// only while applicationReader is null, because a created reader is reused for later
        /// lookups.
        /// </summary>
        public static bool LoadApplicationData<T>(string identifier, out T data)
        {
            data = default(T);

            if(applicationReader == null)
            {
                if(ES2.Exists(applicationKey) == true)
                {
                    applicationReader = ES2Reader.Create(applicationKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            if(applicationReader.TagExists(identifier) == true)
            {
                data = applicationReader.Read<T>(identifier);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same flow as LoadApplicationData but against the user file. The array, list and
        /// dictionary loaders and ExistUserData share the same userReader.
        /// </summary>
        public static bool LoadUserData<T>(string identifier, out T data)
        {
            data = default(T);

            if (userReader == null)
            {
                // 유저 데이터를 저장하는 파일이 존재하면, Reader를 생성.
                if (ES2.Exists(userdataKey) == true)
                {
                    userReader = ES2Reader.Create(userdataKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            // Reader를 생성했고, identifier에 해당하는 데이터가 존재하면 읽기 시작.
            if (userReader.TagExists(identifier) == true)
            {
                data = userReader.Read<T>(identifier);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Array variant of LoadUserData; data stays null, not an empty array, when the file or tag
        /// is missing.
        /// </summary>
        public static bool LoadUserArrayData<T>(string identifier, out T[] data)
        {
            data = null;

            if (userReader == null)
            {
                // 유저 데이터를 저장하는 파일이 존재하면, Reader를 생성.
                if (ES2.Exists(userdataKey) == true)
                {
                    userReader = ES2Reader.Create(userdataKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            // Reader를 생성했고, identifier에 해당하는 데이터가 존재하면 읽기 시작.
            if (userReader.TagExists(identifier) == true)
            {
                data = userReader.ReadArray<T>(identifier);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// List variant; data is null rather than an empty list when nothing is read.
        /// </summary>
        public static bool LoadUserListData<T>(string identifier, out List<T> data)
        {
            data = null;

            if (userReader == null)
            {
                // 유저 데이터를 저장하는 파일이 존재하면, Reader를 생성.
                if (ES2.Exists(userdataKey) == true)
                {
                    userReader = ES2Reader.Create(userdataKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            // Reader를 생성했고, identifier에 해당하는 데이터가 존재하면 읽기 시작.
            if (userReader.TagExists(identifier) == true)
            {
                data = userReader.ReadList<T>(identifier);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Dictionary variant, with the same null result on a missing file or tag.
        /// </summary>
        public static bool LoadUserDictionaryData<TKey, TValue>(string identifier, out Dictionary<TKey, TValue> data)
        {
            data = null;

            if (userReader == null)
            {
                // 유저 데이터를 저장하는 파일이 존재하면, Reader를 생성.
                if (ES2.Exists(userdataKey) == true)
                {
                    userReader = ES2Reader.Create(userdataKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            // Reader를 생성했고, identifier에 해당하는 데이터가 존재하면 읽기 시작.
            if (userReader.TagExists(identifier) == true)
            {
                data = userReader.ReadDictionary<TKey, TValue>(identifier);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opening the reader here is a side effect, so later loads reuse it instead of checking
        /// the file again.
        /// </summary>
        public static bool ExistUserData(string identifier)
        {
            if (userReader == null)
            {
                // 유저 데이터를 저장하는 파일이 존재하면, Reader를 생성.
                if (ES2.Exists(userdataKey) == true)
                {
                    userReader = ES2Reader.Create(userdataKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            // identifier에 해당하는 데이터의 존재 여부를 반환.
            return userReader.TagExists(identifier);
        }

        /// <summary>
        /// Application counterpart of ExistUserData; it returns false without creating a reader
        /// when the file is absent.
        /// </summary>
        public static bool ExistApplicationData(string identifier)
        {
            if (applicationReader == null)
            {
                // 애플리케이션 데이터를 저장하는 파일이 존재하면, Reader를 생성.
                if (ES2.Exists(applicationKey) == true)
                {
                    applicationReader = ES2Reader.Create(applicationKey, GetES2Settings());
                }
                else
                {
                    return false;
                }
            }

            // identifier에 해당하는 데이터의 존재 여부를 반환.
            return applicationReader.TagExists(identifier);
        }

        /// <summary>
        /// Creates the application writer on first write, and the file need not exist yet. The null
        /// check after creation reports failure if Create returns null.
        /// </summary>
        public static bool WriteApplicationData<T>(string identifier, T data)
        {
            if (applicationWriter == null)
            {
                applicationWriter = ES2Writer.Create(applicationKey, GetES2Settings());
            }

            if (applicationWriter != null)
            {
                // A value whose runtime type is string[] but whose static type is T (for example
                // passed as object) goes to the array Write. A statically typed array argument
                // already binds to the T[] overload below, which C# prefers as more specific.
                if (data.GetType() == typeof(string[]))
                {
                    applicationWriter.Write<string>(data as string[], identifier);
                }
                else
                {
                    applicationWriter.Write<T>(data, identifier);
                }

                return true;
            }

            return false;
        }

        public static bool WriteApplicationData<T>(string identifier, T[] data)
        {
            if (applicationWriter == null)
            {
                applicationWriter = ES2Writer.Create(applicationKey, GetES2Settings());
            }

            if (applicationWriter != null)
            {
                applicationWriter.Write<T>(data, identifier);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Removal goes through the shared user writer, so SaveUserData saves and disposes it
        /// together with any pending user writes.
        /// </summary>
        public static bool DeleteUserData(string identifier)
        {
            if (userWriter == null)
            {
                userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
            }

            if (userWriter != null)
            {
                userWriter.Delete(identifier);

                return true;
            }

            return false;
        }

        /// <summary>
        /// All user write overloads share userWriter, which is saved only when SaveUserData calls
        /// Save on it.
        /// </summary>
        public static bool WriteUserData<T>(string identifier, T data)
        {
            if (userWriter == null)
            {
                userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
            }

            if (userWriter != null)
            {
                userWriter.Write<T>(data, identifier);

                return true;
            }

            return false;
        }

        public static bool WriteUserData<T>(string identifier, T[] data)
        {
            if (userWriter == null)
            {
                userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
            }

            if (userWriter != null)
            {
                userWriter.Write<T>(data, identifier);

                return true;
            }

            return false;
        }

        public static bool WriteUserData<T>(string identifier, List<T> data)
        {
            if (userWriter == null)
            {
                userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
            }

            if (userWriter != null)
            {
                userWriter.Write<T>(data, identifier);

                return true;
            }

            return false;
        }

        public static bool WriteUserData<TKey, TValue>(string identifier, Dictionary<TKey, TValue> data)
        {
            if (userWriter == null)
            {
                userWriter = ES2Writer.Create(userdataKey, GetES2Settings());
            }

            if (userWriter != null)
            {
                userWriter.Write<TKey, TValue>(data, identifier);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false when no application write has happened since the last disposal. Otherwise
        /// it saves, then disposes both the application writer and reader, so the next load reopens
        /// the file.
        /// </summary>
        public static bool SaveApplicationData()
        {
            if (applicationWriter == null)
                return false;

            applicationWriter.Save();
            DisposeApplicationData();

            return true;
        }

        public static bool SaveUserData()
        {
            // Needs at least one user write or delete since the writer was last disposed;
            // otherwise it returns false without stamping.
            if (userWriter == null)
                return false;

            // The stamps are written before Save so every saved user file carries them. Stored
            // play time is Player.Instance.PlayTime plus seconds since startup, e.g. 3600 + 125.5
            // = 3725.5.
            WriteUserData<float>("UserPlayTime", Player.Instance.PlayTime + Time.realtimeSinceStartup);
            WriteUserData<long>("UserSaveTime", System.DateTime.Now.ToFileTime());
            WriteUserData<string>("UserDeviceName", SystemInfo.deviceName);
            userWriter.Save();
            DisposeUserData();

            return true;
        }

        /// <summary>
        /// Deletes both files, then drops the cached readers and writers; any pending writer is
        /// disposed without Save being called on it.
        /// </summary>
        public static void Clear()
        {
            if (ES2.Exists(applicationKey) == true)
            {
                ES2.Delete(applicationKey);
            }

            if (ES2.Exists(userdataKey) == true)
            {
                ES2.Delete(userdataKey);
            }

            DisposeApplicationData();
            DisposeUserData();
        }

        public static void ClearUserData()
        {
            if (ES2.Exists(userdataKey) == true)
            {
                ES2.Delete(userdataKey);
            }

            DisposeUserData();
        }

        /// <summary>
        /// The writer is disposed before the reader, and both fields are nulled so the lazy
        /// accessors recreate them on next use.
        /// </summary>
        static void DisposeApplicationData()
        {
            if (applicationWriter != null)
            {
                applicationWriter.Dispose();
                applicationWriter = null;
            }

            if (applicationReader != null)
            {
                applicationReader.Dispose();
                applicationReader = null;
            }
        }

        static void DisposeUserData()
        {
            if (userWriter != null)
            {
                userWriter.Dispose();
                userWriter = null;
            }

            if (userReader != null)
            {
                userReader.Dispose();
                userReader = null;
            }
        }

        /// <summary>
        /// Returns the user file as bytes read with the shared settings, or null if it does not
        /// exist; pairs with OverwriteUserData and GetSaveFileInfo.
        /// </summary>
        public static byte[] GetUserData()
        {
            if (ES2.Exists(userdataKey) == true)
            {
                return ES2.LoadRaw(userdataKey, GetES2Settings());
            }

            return null;
        }

        public static void OverwriteUserData(byte[] data)
        {
            // The cached reader and writer are dropped first, so later loads and writes open the
            // replaced file rather than objects made for the old one.
            DisposeUserData();

            // The old file is deleted before the raw bytes are written under the same key; SaveRaw
            // is called without the shared settings.
            ES2.Delete(userdataKey);
            ES2.SaveRaw(data, userdataKey);
        }

        /// <summary>
        /// Summarizes a raw user file, filling each field only if its tag exists. Null is returned
        /// only when ES2Reader.Create returns null.
        /// </summary>
        public static SaveFileInfo GetSaveFileInfo(byte[] data)
        {
            SaveFileInfo sfi = null;

            ES2Reader reader = ES2Reader.Create(data, GetES2Settings());
            if (reader != null)
            {
                sfi = new SaveFileInfo();

                if (reader.TagExists("UserDeviceName"))
                {
                    sfi.DeviceName = reader.Read<string>("UserDeviceName");
                }
                if (reader.TagExists("UserExp"))
                {
                    long exp = reader.Read<long>("UserExp");

                    // Level comes from SystemDataMgr's player table, so that table must be loaded
                    // before this runs on data that has UserExp.
                    SDataPlayer data_player = SystemDataMgr.Instance.PlayerMgr.FindByExp(exp);
                    sfi.Level = data_player.Level;
                }
                if (reader.TagExists("UserPlayTime"))
                {
                    sfi.PlayTime = reader.Read<float>("UserPlayTime");
                }
                if (reader.TagExists("UserGem"))
                {
                    sfi.Gem = reader.Read<int>("UserGem");
                }
                if (reader.TagExists("UserSaveTime"))
                {
                    long saved_time = reader.Read<long>("UserSaveTime");
                    // FromFileTime mirrors the ToFileTime stamp written by SaveUserData and yields
                    // local time.
                    sfi.SavedTime = System.DateTime.FromFileTime(saved_time);
                }

                // Copying detaches sfi.Data from the caller's buffer, so later changes to either
                // array do not affect the other.
                sfi.Data = new byte[data.Length];
                Array.Copy(data, sfi.Data, data.Length);

                reader.Dispose();
            }          

            return sfi;
        }

        /// <summary>
        /// Loads any named ES2 file raw, without passing the shared settings, and summarizes it;
        /// returns null when the file is missing.
        /// </summary>
        public static SaveFileInfo GetSaveFileInfo(string file_name)
        {
            if(ES2.Exists(file_name) == true)
            {
                return GetSaveFileInfo(ES2.LoadRaw(file_name));
            }

            return null;
        }
    }
}
