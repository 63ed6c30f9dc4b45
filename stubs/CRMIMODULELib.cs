// Working replacement for the scanner's configuration store (CRMIMODULELib). Options, password
// store entries, logon types and update options are kept in one plain file, scanner-config.txt
// beside the running program, one "Section/Name=value" a line:
//   Options/<option>, Password/<store id>/<entry key>, LogonType/<store id>, UpdateOptions/<option>.
using System;
using System.Collections.Generic;
using System.IO;

namespace CRMIMODULELib
{
    public interface OptionConfig
    {
        void ConnectToSnapshot(string snapshot);
        void GetString(string name, out string value);
        void GetInteger(string name, out int value);
        void SetString(string name, string value);
        void SetInteger(string name, int value);
        void DisconnectSnapshot();
    }

    public interface PasswordStorageConfig
    {
        void Connect(string storeId);
        void Get(string key, out string value);
        void Modify(string key, string value);
        int LogonType { get; set; }
        void SaveUpdates(string storeId);
    }

    public interface InternalConfig
    {
        void GetUpdateOption(string name, out string value);
    }

    /// <summary>
    /// The stored values as read when opened, and what was set through it since.
    /// </summary>
    internal class StoreSnapshot
    {
        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanner-config.txt"); }
        }

        private readonly Dictionary<string, string> values = Read();
        private readonly Dictionary<string, string> changes = new Dictionary<string, string>();

        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> stored = new Dictionary<string, string>();
            if (File.Exists(FilePath))
            {
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int separator = line.IndexOf('=');
                    if (separator > 0)
                        stored[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }
            return stored;
        }

        /// <summary>
        /// A value never stored reads as "".
        /// </summary>
        public string Get(string name)
        {
            string value;
            return values.TryGetValue(name, out value) ? value : "";
        }

        public int GetInteger(string name)
        {
            int value;
            return int.TryParse(Get(name), out value) ? value : 0;
        }

        public void Set(string name, string value)
        {
            values[name] = value;
            changes[name] = value;
        }

        /// <summary>
        /// Writes back only what was set through this snapshot, over what the file holds now.
        /// </summary>
        public void Save()
        {
            Dictionary<string, string> stored = Read();
            foreach (KeyValuePair<string, string> change in changes)
                stored[change.Key] = change.Value;
            changes.Clear();
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> entry in stored)
                lines.Add(entry.Key + "=" + entry.Value);
            File.WriteAllLines(FilePath, lines.ToArray());
        }
    }

    public class OptionConfigClass : OptionConfig
    {
        private StoreSnapshot snapshot;

        public void ConnectToSnapshot(string snapshotName)
        {
            snapshot = new StoreSnapshot();
        }

        public void GetString(string name, out string value)
        {
            value = snapshot.Get("Options/" + name);
        }

        public void GetInteger(string name, out int value)
        {
            value = snapshot.GetInteger("Options/" + name);
        }

        public void SetString(string name, string value)
        {
            snapshot.Set("Options/" + name, value);
        }

        public void SetInteger(string name, int value)
        {
            snapshot.Set("Options/" + name, value.ToString());
        }

        public void DisconnectSnapshot()
        {
            snapshot.Save();
            snapshot = null;
        }
    }

    public class PasswordStorageConfigClass : PasswordStorageConfig
    {
        private StoreSnapshot snapshot;
        private string store;

        public void Connect(string storeId)
        {
            snapshot = new StoreSnapshot();
            store = storeId;
        }

        public void Get(string key, out string value)
        {
            value = snapshot.Get("Password/" + store + "/" + key);
        }

        public void Modify(string key, string value)
        {
            snapshot.Set("Password/" + store + "/" + key, value);
        }

        public int LogonType
        {
            get { return snapshot.GetInteger("LogonType/" + store); }
            set { snapshot.Set("LogonType/" + store, value.ToString()); }
        }

        public void SaveUpdates(string storeId)
        {
            snapshot.Save();
        }
    }

    public class InternalConfigClass : InternalConfig
    {
        public void GetUpdateOption(string name, out string value)
        {
            value = new StoreSnapshot().Get("UpdateOptions/" + name);
        }
    }
}
