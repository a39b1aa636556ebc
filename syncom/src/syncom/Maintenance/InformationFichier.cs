/*
 * Holds a file's name, path, last update time and size as settable properties.
 */
using System;
using System.IO;

namespace syncom.Maintenance
{
    public struct InformationFichier
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public DateTime LastUpdate { get; set; }
        public long lenght { get; set; }
    }
}
