// Part of the replacement for Welvidor.WPFAPI's window manager (maker's WPF library): keeps saved view-model
// states as plain text files under the user's application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Welvidor.WPFAPI.Utils.Interfaces;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Interfaces;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.WPFAPI.Utils
{
    public partial class FileVMStateProvider : IVMStateProvider
    {
        private const string VersionKey = "@version";

        public FileVMStateProvider(string folder)
        {
            Folder = folder;
        }

        public static string DefaultFolder => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Welvidor", "WPFAPI", "States");

        public string Folder { get; }

        private string FileFor(string vmId)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                vmId = vmId.Replace(c, '_');
            return Path.Combine(Folder, vmId + ".txt");
        }

        public bool HasStateForVm(string vmId)
        {
            return !string.IsNullOrEmpty(vmId) && File.Exists(FileFor(vmId));
        }

        public bool GetRestorableState(IRestorableVM vm, string vmId, out string restoredVersion, out VMState state)
        {
            restoredVersion = string.Empty;
            state = new VMState();
            if (!HasStateForVm(vmId))
                return false;
            // Lines are "name=value"; a nested view model's values are "name.inner=value".
            Dictionary<string, object> config = new Dictionary<string, object>();
            foreach (string line in File.ReadAllLines(FileFor(vmId)))
            {
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    continue;
                string key = line.Substring(0, eq);
                string value = Unescape(line.Substring(eq + 1));
                if (key == VersionKey)
                {
                    restoredVersion = value;
                    continue;
                }
                Dictionary<string, object> target = config;
                string[] parts = key.Split('.');
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    if (!(target.TryGetValue(parts[i], out object inner) && inner is Dictionary<string, object> dict))
                        target[parts[i]] = dict = new Dictionary<string, object>();
                    target = dict;
                }
                target[parts[parts.Length - 1]] = value;
            }
            state.InitFromConfig(vm as VMBase, new RestorableStringValueBuilder(), config);
            return true;
        }

        public bool SaveState(IRestorableVM vm, string vmId, VMState state)
        {
            if (string.IsNullOrEmpty(vmId))
                return false;
            List<string> lines = new List<string> { VersionKey + "=" + Escape(vm.RestorableUserConfigVersion) };
            Write(lines, string.Empty, state.ValuesForConfig(vm as VMBase, new RestorableStringValueBuilder()));
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FileFor(vmId), lines);
            return true;
        }

        private static void Write(List<string> lines, string prefix, Dictionary<string, object> values)
        {
            foreach (KeyValuePair<string, object> item in values)
            {
                if (item.Value is Dictionary<string, object> nested)
                    Write(lines, prefix + item.Key + ".", nested);
                else
                    lines.Add(prefix + item.Key + "=" + Escape((string)item.Value));
            }
        }

        private static string Escape(string text)
        {
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    char next = text[++i];
                    sb.Append(next == 'n' ? '\n' : next == 'r' ? '\r' : next);
                }
                else
                    sb.Append(text[i]);
            }
            return sb.ToString();
        }
    }
}
