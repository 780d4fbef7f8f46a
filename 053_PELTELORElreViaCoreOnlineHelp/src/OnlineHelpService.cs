using System;
using PELTELOR.ElreVia.Core.Components;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    #region interfaces

    /// <summary>
    /// Zugriff auf die Online-Hilfe-Applikation
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IOnlineHelpService
    {
        /// <summary>
        /// Anzeige der Kapitelübersicht
        /// </summary>
        void ShowIndex();

        /// <summary>
        /// Anzeige des Inhaltsverzeichnisses
        /// </summary>
        void ShowContents();

        /// <summary>
        /// Opens the help's search view.
        /// </summary>
        void ShowSearch();

        /// <summary>
        /// Opens the help's start page.
        /// </summary>
        void ShowHomepage();

        /// <summary>
        /// Anzeige eines bestimmten Themas
        /// </summary>
        /// <param name="stUrl">Themen URL (z.B. "htm/std_tr_stop.htm#std_ba_stop")</param>
        void ShowTopic(string stUrl);

        /// <summary>
        /// Gibt es zum Objekt ein kontextsensitives Hilfethema?
        /// </summary>
        /// <param name="bConsiderDefault">wenn keine Hilfe zu obj gefunden wird, wird noch einmal versucht, ob noch Kind-Typen von obj mit AssociatedOnlineHelpTopic annotiert sind</param>
        bool HasContextSensitiveHelp(Object obj, bool bConsiderDefault);

        /// <summary>
        /// Anzeige des kontextsensitiven Hilfethemas
        /// </summary>
        void ShowContextSensitiveHelp(Object obj);

        /// <param name="stKeyword">Schlüsselwort</param>
        void ShowIndexResult(string stKeyword);
    }

    /// <summary>
    /// Extends the base service with listing and switching the help language; callers holding only
    /// IOnlineHelpService must check for this interface first.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IOnlineHelpService2 : IOnlineHelpService
    {
        /// <summary>
        /// Returns the all available cultures of the online help
        /// </summary>
        CultureInfo[] GetAvailableCultures();

        /// <summary>
        /// Gets and sets the current active culture of the online help
        /// </summary>
        CultureInfo ActiveCulture
        {
            // The active culture should be one returned by GetAvailableCultures.
            get;
            // Switching the culture affects which language later Show calls display.
            set;
        }
    }

    /// <summary>
    /// Erzeugt neue Instanzen des OnlineHilfeService
    /// </summary>
    [ReleasedInterfaceAttribute]
	public interface IOnlineHelpServiceProvider
	{
        /// <summary>
        /// Erzeugt ein IOnlineHelpService-Objekt.
        /// </summary>
		IOnlineHelpService Create();
	}

    #endregion
}
