// Stands in for ServiceStack.Configuration, which cannot be had here: the program's App.config appSettings.
using System.Configuration;
using ServiceStack.Text;

namespace ServiceStack.Configuration
{
    public class AppSettings
    {
        public virtual string GetString(string name) => ConfigurationManager.AppSettings[name];

        /// <summary>The setting converted from its text (JSV), or defaultValue when it is not set.</summary>
        public T Get<T>(string name, T defaultValue)
        {
            var text = GetString(name);
            return string.IsNullOrEmpty(text) ? defaultValue : TypeSerializer.DeserializeFromString<T>(text);
        }
    }
}
