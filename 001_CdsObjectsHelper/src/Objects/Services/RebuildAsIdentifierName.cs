using System.Text;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Makes an IEC identifier of a name: every character other than an ASCII letter or digit
    /// becomes '_', runs of '_' shrink to one and a leading digit gets '_' before it.
    /// </summary>
    [TypeGuid("{C3E8F1A6-2B97-4D5C-8E1F-9A6B3D2C7E40}")]
    internal class RebuildAsIdentifierName : IRebuildAsIdentifierName
    {
        public string Execute(string name)
        {
            Guard.IsNotNull(name, nameof(name));

            var builder = new StringBuilder(name.Length + 1);
            foreach (char c in name.Trim())
            {
                bool isValid = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9');
                if (!isValid && builder.Length > 0 && builder[builder.Length - 1] == '_')
                {
                    continue;
                }

                builder.Append(isValid ? c : '_');
            }

            if (builder.Length == 0 || char.IsDigit(builder[0]))
            {
                builder.Insert(0, '_');
            }

            return builder.ToString();
        }
    }
}
