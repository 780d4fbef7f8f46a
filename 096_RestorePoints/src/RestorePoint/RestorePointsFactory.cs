/*
 * Gives the host the restore points view's name, description and small icon from resources, with
 * no large icon, and builds a new view on request.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using AP = RestorePoints.AP;
using RestorePoints.Properties;

namespace RestorePoints.RestorePoint
{
    /// <summary>
    /// The TypeGuid attribute identifies this factory type to the ELREVIA component system.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{e19b9ceb-f938-41aa-806c-f19383f91853}")]
    public class RestorePointsFactory : IViewFactory
    {
        public string Name
        {
            get { return Properties.Resources.RestorePoints_Caption; }
        }

        public string Description
        {
            get { return Properties.Resources.RestorePoints_Description; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.RestorePointsIcon; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public IView Create()
        {
            // While no primary project is loaded, no view object is built and null is returned
            // instead.
            if (AP.PrimaryProject == null)
                return null;
            return new RestorePointsView();
        }
    }
}
