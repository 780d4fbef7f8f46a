/*
 * Holds everything the renderer needs to draw one tree-table cell: an optional image, decorating
 * icons, two strings, colours, font style and check state. All fields are set only in the
 * constructor and exposed through getters. The constructor rejects null strings, reduces the image
 * and icon arguments to a single image, and turns a null icon array into an empty one.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Redundancy
{
     // This class provides the data used for each cell
    class RedundancyTreeTableNodeData
    {
        #region Member variables

        /// <summary>
        /// Null when neither an image nor an icon was supplied; the renderer then draws no leading
        /// image.
        /// </summary>
        private Image _image;
        /// <summary>
        /// Never null after construction, so callers can enumerate it without a null check.
        /// </summary>
        private Icon[] _decoratingIcons;
        private string _stOrgName;
        private string _stText;
        private Color _foreColor;
        private Color _backColor;
        private FontStyle _fontStyle;
        private bool _bCheckable;
        private bool _bChecked;

        #endregion

        #region Construction

        /// <summary>
        /// The icon argument is not stored itself; it is used only to build the image when no image
        /// is given.
        /// </summary>
        internal RedundancyTreeTableNodeData(Image image, 
            Icon icon, 
            Icon[] decoratingIcons,
            string stOrgName, 
            string stText, 
            Color foreColor, 
            Color backColor,        
            FontStyle fontStyle, 
            bool bCheckable, 
            bool bChecked)
        {
            // Both strings are mandatory, which lets the renderer draw and measure Text without
            // guarding against null.
            if (stOrgName == null)
            {
                throw new System.ArgumentNullException("stOrgName");
            }
            if (stText == null)
            {
                throw new System.ArgumentNullException("stText");
            }
            // An image takes precedence over an icon; if both are given, the icon is ignored. With
            // only an icon, Bitmap.FromHicon converts its handle into a bitmap, so the renderer
            // can treat both cases as one Image.
            if (image != null)
            {
                _image = image;
            }
            else
            if (icon != null)
            {
                // the caller has provided an icon
                _image = Bitmap.FromHicon(icon.Handle);
            }

            if (decoratingIcons == null)
            {
                // An empty array gives the same layout as having no decorating icons.
                _decoratingIcons = new Icon[0];
            }
            else
            {
                _decoratingIcons = decoratingIcons;
            }
            _stOrgName = stOrgName;
            _stText = stText;
            _foreColor = foreColor;
            _backColor = backColor;
            _fontStyle = fontStyle;
            _bCheckable = bCheckable;
            _bChecked = bChecked;
        }

        #endregion

        #region Properties

        /// <summary>
        /// May be null; the renderer then skips the leading image.
        /// </summary>
        internal Image ComplexIcon
        {
            get
            {
                return _image;
            }
        }

        internal Icon[] DecoratingIcons
        {
            get
            {
                return _decoratingIcons;
            }
        }

        internal string OrgName
        {
            get
            {
                return _stOrgName;
            }
        }

        internal string Text
        {
            get
            {
                return _stText;
            }
        }

        internal Color ForeColor
        {
            get
            {
                return _foreColor;
            }
        }

        internal Color BackColor
        {
            get
            {
                return _backColor;
            }
        }

        internal FontStyle FontStyle
        {
            get
            {
                return _fontStyle;
            }
        }

        internal bool Checkable
        {
            get
            {
                return _bCheckable;
            }
        }

        internal bool Checked
        {
            get
            {
                return _bChecked;
            }
        }

        #endregion
    }
}
