using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
	/// <summary>
	/// Kennzeichnet ein Objekt mit dem relativem Pfad eines Hilfedokumentes.
	/// </summary>
	[ReleasedClass]
	[AttributeUsage(
        AttributeTargets.Class, 
        AllowMultiple = true, 
        Inherited = true)]
	public class AssociatedOnlineHelpTopicAttribute : Attribute
	{
	 	/// <summary>
	 	/// Set once in the constructor and never changed; the attribute allows several per class
	 	/// and is inherited by derived classes.
	 	/// </summary>
	 	private string _stUrl;

		/// <param name="stUrl">relativer Pfad der Hilfeseite, z.B. "htm/xyz.htm"</param>
		public AssociatedOnlineHelpTopicAttribute( string stUrl )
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
