/*
 * Wraps a device's user-management object for scripts, exposing its user and group lists on demand
 * and moving its XML state between the device, strings, files and the project's device object. The
 * constructor creates the management object once, and every other member reuses it. upload and
 * download call straight through, while load, save, reload_from_project and store_to_project all
 * go through its Load and Save methods with an XML element or writer.
 */
using System;
using System.IO;
using System.Xml;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
   class ScriptDeviceUserManagement : IScriptDeviceUserManagement
   {
      internal readonly ScriptOnlineDevice OnlineDevice;
      internal readonly IDeviceUserManagement UserManagement;

      private readonly Lazy<ScriptDeviceUserList> _userList;
      private readonly Lazy<ScriptDeviceGroupList> _groupList;

      public ScriptDeviceUserManagement(ScriptOnlineDevice onlineDevice)
      {
         OnlineDevice = onlineDevice;
         // The cast throws InvalidCastException when the wrapped device is not an IOnlineDevice5,
         // so construction fails up front.
         UserManagement = ((IOnlineDevice5) onlineDevice.OnlineDevice).CreateUserManagement();

         // Lazy defers building each list until users or groups is first read; each list is built
         // at most once and receives this instance.
         _userList = new Lazy<ScriptDeviceUserList>(CreateUserList);
         _groupList = new Lazy<ScriptDeviceGroupList>(CreateGroupList);
      }

      private ScriptDeviceUserList CreateUserList()
      {
         return new ScriptDeviceUserList(this);
      }

      private ScriptDeviceGroupList CreateGroupList()
      {
         return new ScriptDeviceGroupList(this);
      }

      public IScriptOnlineDevice online_device => OnlineDevice;
      public IScriptDeviceUserList users => _userList.Value;
      public IScriptDeviceGroupList groups => _groupList.Value;

      public void upload()
      {
         UserManagement.Upload();
      }

      public void download()
      {
         UserManagement.Download();
      }

      public void load(string xml_or_file_name)
      {
         var doc = new XmlDocument();
         // The argument is taken as a file path when such a file exists; otherwise the same string
         // is parsed as XML text, so a mistyped path ends up as an XML parse error.
         if (AuthFile.Exists(xml_or_file_name))
         {
            using (var stream = AuthFile.OpenRead(xml_or_file_name))
            {
               doc.Load(stream);
            }
         }
         else
         {
            using (var reader = new StringReader(xml_or_file_name))
            {
               doc.Load(reader);
            }
         }

         UserManagement.Load(doc.DocumentElement);
      }

      public void load(XmlElement element)
      {
         UserManagement.Load(element);
      }

      public string save()
      {
         // The StringWriter's UTF-16 encoding is what the XML declaration reports here, unlike
         // save(file_name), which writes UTF-8.
         var stringWriter = new StringWriter();
         using (var writer = new XmlTextWriter(stringWriter))
         {
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            UserManagement.Save(writer);
            writer.WriteEndDocument();
         }

         // The text is read after the using block so that the disposed writer has flushed
         // everything into stringWriter.
         return stringWriter.GetStringBuilder().ToString();
      }

      public void save(string file_name)
      {
         using (var writer = new XmlTextWriter(AuthFile.OpenWrite(file_name), System.Text.Encoding.UTF8))
         {
            writer.Formatting = Formatting.Indented;
            writer.WriteStartDocument();
            UserManagement.Save(writer);
            writer.WriteEndDocument();
         }
      }

      /// <summary>
      /// Only the management content is written; the caller owns the writer and any document start
      /// or end.
      /// </summary>
      public void save(XmlWriter writer)
      {
         UserManagement.Save(writer);
      }

      public void reload_from_project()
      {
         // Replaces the in-memory state with the user-management XML stored on the project's
         // device object, without writing anything back.
         var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(online_device.device.BaseObject.handle,
            online_device.device.BaseObject.guid);
         var deviceObject = metaObject.Object as DeviceObject.IDeviceObject6;
         if (deviceObject == null)
         {
            throw new InvalidOperationException(Resources.ErrorCouldNotGetDeviceObject6);
         }

         var info = deviceObject.UserManagement;
         var doc = new XmlDocument();
         doc.LoadXml(info);
         UserManagement.Load(doc.DocumentElement);
      }

      public void store_to_project()
      {
         // modified stays false if the cast fails or save throws, so SetObject hands the object
         // back unmarked.
         bool modified = false;
         var metaObject =
            APEnvironment.ObjectMgr.GetObjectToModify(online_device.device.BaseObject.handle,
               online_device.device.BaseObject.guid);
         try
         {
            var deviceObject = metaObject.Object as DeviceObject.IDeviceObject6;
            if (deviceObject == null)
            {
               throw new InvalidOperationException(Resources.ErrorCouldNotGetDeviceObject6);
            }

            deviceObject.UserManagement = save();
            modified = true;
         }
         finally
         {
            if (metaObject != null)
            {
               // The finally block returns the object obtained for modification even when an
               // exception propagates.
               APEnvironment.ObjectMgr.SetObject(metaObject, modified, this);
            }
         }
      }
   }
}
