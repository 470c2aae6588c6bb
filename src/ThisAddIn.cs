using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Desktop.AddIns;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using SyreRia.Internal;
using System;

namespace SyreRia
{
    internal static class ThisAddIn
    {
      internal static string Name
      {
        get
        {
          return "BelriLio Add-in";
        }
      }

      internal static string AddInID
      {
        get
        {
          return "{7ff6963b-dec2-4812-82a0-6f1b80c557be}";
        }
      }

      internal static string Company
      {
        get
        {
          return "Evmeria Mapping";
        }
      }

		internal static string Version
		{
			get
			{
				return "1.1";
			}
		}

      internal static string Description
      {
        get
        {
          return "Add-in that lets you upload your map and it's layers directly to BelriLio";
        }
      }

      internal static string Author
      {
        get
        {
          return "Alex Example";
        }
      }

      internal static string Date
      {
        get
        {
          return "10/15/2018";
        }
      }     

      //Note: Can be used anywhere in your project to create a new 
      //      IUID instance from the GUID string
      internal static UID ToUID(this string id)
      {
        // The string is assigned as given and is not checked here.
        UID uid = new UIDClass();
        uid.Value = id;
        return uid;
      }

      //This class contains the wrapped CLSIDs used by this add-in
      internal class IDs
      {   
		//wrapped CLSId for the BelriLioExtension class
		 internal static string SyreRia_BelriLioExtension
		{
		// Components are looked up by these exact strings. A string here changes only together
		// with the registration it names.
		get { return "evmeria_SyreRia_Extension1"; }
		}

     //constants for the OpenBelriLioCommand class						
      internal static string SyreRia_ui_OpenBelriLioCommand
      {
        get { return "BelriLioAddin_OpenDockWindowCmd"; }
      }

		internal static string SyreRia_UploadDockableWindow
		{
		get { return "evmeria_SyreRia_DockableWindow1"; }
		}

      }
   }

   /// <summary>
   /// Provides access to ArcMap specific objects.
   /// </summary>
   internal static class ArcMap
   {
    /// <summary>
    /// Holds the value once it is non-null. A null result is looked up again on the next access.
    /// </summary>
    static IApplication s_app = null;

    static IDocumentEvents_Event s_docEvent;

    /// <summary>
    /// The ArcMap IApplication interface.
    /// <para/>
    /// This can be used to access the main ArcMap application object.
    /// </summary>
    public static IApplication Application
    {
      get
      {
        //ensures that the reference to the IApplication is only retrieved once
        if (s_app == null)
          s_app = AddInStartupObject.GetHook<IMxApplication>() as IApplication; 

        return s_app;
      }
    }
    /// <summary>
    /// Current ArcMap Document
    /// </summary>
    public static IMxDocument Document
    {
      get
      {
        // Null whenever Application is null, so callers must check before using the document.
        if (Application != null)
          return Application.Document as IMxDocument;

        return null;
      }
    }

    /// <summary>
    /// The IMxApplication interface
    /// <para/>
    /// This can be used to access various properties of the main ArcMap 
    /// application object.
    /// </summary>
    public static IMxApplication ThisApplication { get { return Application as IMxApplication; } }

    /// <summary>
    /// The docking window interface.
    /// <para/>
    /// This can be used to access the various docking window objects.
    /// </summary>
    public static ESRI.ArcGIS.Framework.IDockableWindowManager DockableWindowManager { get { return Application as ESRI.ArcGIS.Framework.IDockableWindowManager; } }

    /// <summary>
    /// The IDocumentEvents interface.
    /// <para/>
    /// This can be used to access the various document events that this interface allows to be handled. 
    /// Some commonly used document events include NewDocument, OpenDocument, 
    /// CloseDocument, etc.
    /// </summary>
    public static ESRI.ArcGIS.ArcMapUI.IDocumentEvents_Event Events
    {
      get
      {
        // Read again on every access rather than cached, so it follows the document that is
        // current at call time. The field keeps only the latest result.
        s_docEvent = Document as IDocumentEvents_Event;
        return s_docEvent;
      }
    }
  }
}
