// Stand-in for Ixvevo.Bridge.Client.SDKs.SmbiosSDK.SMBiosHelper: the machine's SMBIOS strings, read from a JSON table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixvevo.Bridge.Client.SDKs.SmbiosSDK
{
    public static class SMBiosHelper
    {
        /// <summary>
        /// The strings of the structures of the given type at the given offset; none gives an empty list.
        /// The table maps a structure type to its offsets, and each offset to its strings.
        /// </summary>
        public static Task<List<string>> ReadString(int type, int offset)
        {
            return Task.Run(() =>
            {
                var table = JsonConvert.DeserializeObject<Dictionary<int, Dictionary<int, List<string>>>>(File.ReadAllText(
                    Environment.GetEnvironmentVariable("SMBIOS_TABLE") ?? Path.Combine(Path.GetDirectoryName(typeof(SMBiosHelper).Assembly.Location), "smbios.json")));
                return table.TryGetValue(type, out var structure) && structure.TryGetValue(offset, out var strings) ? strings : new List<string>();
            });
        }
    }
}
