using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
	/// <summary>
	/// Kennzeichnet ein Assembly mit dem relativem Pfad eines Hilfedokumentes.
	/// </summary>
	[ReleasedClass]
	[AttributeUsage(
        AttributeTargets.Assembly, 
        AllowMultiple = false, 
        Inherited=false)]
	public class AssociatedOnlineHelpDefaultTopicAttribute : Attribute
	{
	 	/// <summary>
	 	/// Set once in the constructor and never changed; only one per assembly, serving as its
	 	/// default help page.
	 	/// </summary>
	 	private string _stUrl;

		/// <param name="stUrl">relativer Pfad der Hilfeseite, z.B. "htm/xyz.htm"</param>
		public AssociatedOnlineHelpDefaultTopicAttribute( string stUrl )
		{
		    _stUrl=stUrl;
		}
		
		/// <summary>
		/// Returns the constructor value unchanged, including null or empty.
		/// </summary>
		public string Url
		{
            get { return _stUrl; }
			}
		}
	}
