/*
 * Keeps a string value and a set of tags per object Guid for one project at a time, in an
 * in-memory dictionary that is stored as XML in an auxiliary project file. Every public call first
 * runs ReloadCache, which discards the dictionary and reads the file again whenever the project
 * handle differs from the last one used. Changes reach the file only through the ProjectSaving
 * event, where entries for objects that no longer exist are dropped from the cache before the XML
 * is written. The nested Factory converts between ObjectInfo records and the
 * Objects/Object/Value/Tags element layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CodeBase.Helper;

using CodeObject;

using NetExtensions;

using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase
{
	/// <summary>
	/// Verwaltung für Werte von Objekten.
	/// Die hier gespeicherten Werte sollen von dem Projekt und den Daten abhängig sein.
	/// d.h. diese Werte darf man nicht als objektgebundene Eigenschaften speichern, auch nicht als vordefinierte.
	/// Deshalb werden sie in AuxiliaryFile (zusätzliche Projektdatei) gespeichert.
	/// </summary>
	public class ObjectValueManager
	{
		public ObjectValueManager( string fileName )
		{
			fileName.RequireArgNotNullOrWhiteSpace( nameof( fileName ) );
			this.fileName = fileName;
			// Hooks the project save so that the cache of the current project is written on each
			// save.
			AP.Deps.ObjectMgr.ProjectSaving += OnProjectSaving;
		}

		public void AddObject( int projectHandle, Guid objectGuid, string value, params string[] tags )
		{
			// An existing entry for the same Guid is replaced, not merged, and the change stays in
			// memory until the next project save.
			ReloadCache( projectHandle );
			AddToCache( objectGuid, value, tags );
		}

		public bool TryGetValue( int projectHandle, Guid objectGuid, out string value )
		{
			ReloadCache( projectHandle );
			if( objectInfosCache.TryGetValue( objectGuid, out ObjectInfo objectInfo ) )
			{
				value = objectInfo.Value;
				return true;
			}

			value = null;
			return false;
		}

		public IEnumerable<IMetaObjectStub> GetStubs( int projectHandle, string tag )
		{
			return GetObjectRefs( projectHandle, tag ).ToStubs();
		}

		/// <summary>
		/// As an iterator this runs lazily, so the reload happens only when enumeration starts.
		/// Matching on the tag is exact and case-sensitive, and entries whose object is gone from
		/// the project are skipped without being removed.
		/// </summary>
		public IEnumerable<ObjectRef> GetObjectRefs( int projectHandle, string tag )
		{
			ReloadCache( projectHandle );
			foreach( ObjectInfo objectInfo in objectInfosCache.Values )
			{
				if( !objectInfo.Tags.Contains( tag ) )
					continue;

				ObjectRef objectRef = new ObjectRef( projectHandle, objectInfo.ObjectGuid );
				if( objectRef.Exists() )
					yield return objectRef;
			}
		}

		private void OnProjectSaving( object sender, ProjectSavingEventArgs e )
		{
			SaveCache( e.ProjectHandle );
		}


		private void AddToCache( Guid objectGuid, string value, string[] tags )
		{
			AddToCache( new ObjectInfo( objectGuid, value, tags ) );
		}

		private void AddToCache( ObjectInfo objectInfo )
		{
			objectInfosCache[ objectInfo.ObjectGuid ] = objectInfo;
		}

		private void SaveCache( int projectHandle )
		{
			// The cache is first made to hold this project's entries. The values are copied to an
			// array so entries can be removed from the dictionary inside the loop.
			ReloadCache( projectHandle );
			IEnumerable<ObjectInfo> objectInfos = objectInfosCache.Values.ToArray();

			foreach( ObjectInfo objectInfo in objectInfos )
			{
				// clean-up on remove
				if( !AP.Deps.ObjectMgr.ExistsObject( projectHandle, objectInfo.ObjectGuid ) )
				{
					objectInfosCache.Remove( objectInfo.ObjectGuid );
				}
			}

			XElement rootElement = Factory.ToXml( objectInfos );
			XDocument xDocument = new XDocument( rootElement );

			AuxiliaryFileHelper.WriteXDocument( projectHandle, fileName, xDocument );
		}

		/// <summary>
		/// The cache holds a single project: after calls with handle 5, a call with handle 7 drops
		/// the handle-5 entries and loads project 7 from its file, or starts empty if no file entry
		/// exists.
		/// </summary>
		private void ReloadCache( int projectHandle )
		{
			if( this.projectHandle != projectHandle )
			{
				this.projectHandle = projectHandle;
				// create new cache
				objectInfosCache = new Dictionary<Guid, ObjectInfo>();

				// load from disk (but only, if the file exists)
				if( AP.Deps.ObjectMgr.ExistsAuxiliaryFileEntry( this.projectHandle, fileName ) )
				{
					XDocument xDocument = AuxiliaryFileHelper.ReadXDocument( this.projectHandle, fileName );
					foreach( ObjectInfo objectInfo in Factory.ToObjectInfos( xDocument.Root ) )
					{
						AddToCache( objectInfo );
					}
				}
			}

			// The dictionary is still null here only when the first call passes the initial handle
			// -1, which skips the branch above.
			if( objectInfosCache == null )
			{
				// initial enter
				objectInfosCache = new Dictionary<Guid, ObjectInfo>();
			}
		}

		private class ObjectInfo
		{
			public ObjectInfo( Guid objectGuid, string value, string[] tags )
			{
				ObjectGuid = objectGuid;
				Value = value;
				// Null tags, as read from an object without a Tags element, become an empty array
				// so Contains and Select can run on Tags.
				Tags = tags ?? Array.Empty<string>();
			}

			public Guid ObjectGuid { get; }
			public string Value { get; }
			public string[] Tags { get; }
		}

		private static class Factory
		{
			private const string ObjectsElementName = "Objects";
			private const string ObjectElementName = "Object";
			private const string ValueElementName = "Value";
			private const string TagsElementName = "Tags";
			private const string TagElementName = "Tag";

			private const string GuidAttribName = "guid";

			public static XElement ToXml( ObjectInfo info )
			{
				XAttribute attrGuid = Attribute( GuidAttribName, info.ObjectGuid );
				// A null value yields no Value element, because Element returns null when it has
				// no content and XElement skips null content.
				XElement value = Element( ValueElementName, info.Value );

				XElement CreateTagElement( string tag ) => Element( TagElementName, tag );

				IEnumerable<XElement> tags = info.Tags.Select( CreateTagElement );
				// The Select result is itself a non-null object, so a Tags element is always
				// written, and an empty tag list becomes an empty Tags element.
				XElement tagsElem = Element( TagsElementName, tags );

				return Element( ObjectElementName, attrGuid, value, tagsElem );
			}

			public static XElement ToXml( IEnumerable<ObjectInfo> infos )
			{
				// The Objects root is created even when there are no entries, since the selected
				// sequence counts as content.
				return Element( ObjectsElementName, infos.Select( ToXml ) );
			}

			public static ObjectInfo ToObjectInfo( XElement objectElem )
			{
				// Needs a guid attribute with parseable Guid text; a missing attribute or bad text
				// throws and stops the loading of the whole file.
				Guid guid = Guid.Parse( objectElem.Attribute( GuidAttribName ).Value );
				// A missing Value element reads back as null, which matches how ToXml leaves out
				// null values.
				string value = objectElem.Element( ValueElementName )?.Value;
				XElement tagsElem = objectElem.Element( TagsElementName );

				string[] tags = tagsElem?.Elements( TagElementName ).Select( e => e.Value ).ToArray();

				return new ObjectInfo( guid, value, tags );
			}

			public static IEnumerable<ObjectInfo> ToObjectInfos( XElement objectsElem )
			{
				return objectsElem.Elements( ObjectElementName ).Select( ToObjectInfo );
			}

			private static XElement Element( string name, params object[] content )
			{
				// Null items are filtered out, and if nothing remains no element is built.
				object[] contents = content?.Where( c => null != c ).ToArray();
				if( contents == null || contents.Length == 0 )
					return null;
				return new XElement( name, contents );
			}

			private static XAttribute Attribute( string name, object value )
			{
				return new XAttribute( name, value );
			}
		}

		private readonly string fileName;

		private Dictionary<Guid, ObjectInfo> objectInfosCache;

		/// <summary>
		/// -1 means that no project has been loaded yet.
		/// </summary>
		private int projectHandle = -1;
	}
}
