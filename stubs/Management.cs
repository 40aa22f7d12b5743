// Stand-in for the WMI classes of System.Management, which Mono leaves unimplemented. It answers
// the two queries IXVEVO.Doc makes from this machine: Win32_ComputerSystem's Model from
// /sys/class/dmi/id/product_name ("" where that file is absent) and Win32_OperatingSystem's
// Version from Environment.OSVersion. Any other class gives no objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    public enum ImpersonationLevel
    {
        Impersonate
    }

    public class ConnectionOptions
    {
        public ImpersonationLevel Impersonation { get; set; }
    }

    public class ManagementScope
    {
        private readonly ConnectionOptions options = new ConnectionOptions();

        public ConnectionOptions Options
        {
            get { return options; }
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;

        public ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// A property the query did not fill throws KeyNotFoundException here, where
        /// System.Management throws ManagementException.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        public ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private const string ProductNameFile = "/sys/class/dmi/id/product_name";

        private readonly ObjectQuery query;

        /// <summary>
        /// The scope is ignored here, unlike System.Management, where it picks the machine and
        /// namespace the query runs against.
        /// </summary>
        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementObject> objects = new List<ManagementObject>();
            Match from = Regex.Match(query.QueryString, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase);
            Dictionary<string, object> properties = new Dictionary<string, object>();
            switch (from.Groups[1].Value.ToLower())
            {
                case "win32_computersystem":
                    properties["Model"] = File.Exists(ProductNameFile) ? File.ReadAllText(ProductNameFile).Trim() : "";
                    objects.Add(new ManagementObject(properties));
                    break;
                case "win32_operatingsystem":
                    properties["Version"] = Environment.OSVersion.Version.ToString();
                    objects.Add(new ManagementObject(properties));
                    break;
            }
            return new ManagementObjectCollection(objects);
        }
    }
}
