// A stand-in for the Download Manager's SSCM client interface, which ships only with the Download
// Manager on a VMS management server. It keeps the download page in the folder that the environment
// variable DOWNLOAD_MANAGER_DIR names: each element's file under <page>/<group>/<version>, and the
// list of elements in elements.txt, one line an element.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SSCM.Interface
{
    /// <summary>
    /// Hands out the SSCM interface of the Download Manager installed on this machine.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Returns the interface, or null when no Download Manager is installed.
        /// </summary>
        public static ISSCM_1_0 Retrieve10Interface(string appName)
        {
            string folder = Environment.GetEnvironmentVariable("DOWNLOAD_MANAGER_DIR");
            return Directory.Exists(folder) ? new DownloadPage(folder) : null;
        }
    }

    /// <summary>
    /// Version 1.0 of the Download Manager's interface.
    /// </summary>
    public interface ISSCM_1_0
    {
        ISSCMResult1_0 StartAddElement(string file, string page, string name, string group, string version, string lang,
            IDictionary<string, string> descriptions, IDictionary<string, string> links, IDictionary<string, string> properties, bool overwrite);

        ISSCMResult1_0 ActionDone(string commandId, string result);

        ISSCMResult1_0 ShowManager();
    }

    /// <summary>
    /// The answer to a call of the interface.
    /// </summary>
    public interface ISSCMResult1_0
    {
        bool Success { get; }

        string Path { get; }

        string CommandId { get; }

        string ErrorDescription { get; }
    }

    /// <summary>
    /// A plain answer.
    /// </summary>
    internal class Result : ISSCMResult1_0
    {
        public bool Success { get; set; }

        public string Path { get; set; }

        public string CommandId { get; set; }

        public string ErrorDescription { get; set; }
    }

    /// <summary>
    /// The download page kept in a folder.
    /// </summary>
    internal class DownloadPage : ISSCM_1_0
    {
        private readonly string _folder;
        private readonly string _list;
        private readonly Dictionary<string, string> _started = new Dictionary<string, string>();

        public DownloadPage(string folder)
        {
            _folder = folder;
            _list = Path.Combine(folder, "elements.txt");
        }

        public ISSCMResult1_0 StartAddElement(string file, string page, string name, string group, string version, string lang,
            IDictionary<string, string> descriptions, IDictionary<string, string> links, IDictionary<string, string> properties, bool overwrite)
        {
            // An element is known by its page, group, version and name.
            string key = string.Join("\t", page, group, version, name) + "\t";
            if (!overwrite && File.Exists(_list) && File.ReadLines(_list).Any(line => line.StartsWith(key)))
            {
                return new Result { ErrorDescription = $"'{name}' {version} is already in the group '{group}' of the page '{page}'." };
            }
            string commandId = Guid.NewGuid().ToString();
            _started[commandId] = key + Path.GetFileName(file);
            return new Result { Success = true, CommandId = commandId, Path = Path.Combine(_folder, page, group, version) };
        }

        public ISSCMResult1_0 ActionDone(string commandId, string result)
        {
            // Only a finished copy puts the element on the list.
            if (result == "ok")
            {
                File.AppendAllLines(_list, new[] { _started[commandId] });
            }
            _started.Remove(commandId);
            return new Result { Success = true };
        }

        public ISSCMResult1_0 ShowManager()
        {
            if (File.Exists(_list))
            {
                Console.Write(File.ReadAllText(_list));
            }
            return new Result { Success = true };
        }
    }
}
