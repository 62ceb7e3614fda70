#region Using Directives

using System;
using System.IO;
using System.Security.Policy;
using System.Collections;
using System.Collections.Generic;

using log4net;

using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.Managers.Help;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.Managers.Views;

#endregion

namespace Elvizo.ESD.Dataflows.Stages
{
	/// <summary>
	/// Encapsulates the information necessary for getting a ViewArchive from a remote
	/// server though the GenericWebClient.
	/// </summary>
	public class ViewArchiveInfo
	{
		/// <summary>
		/// The new console types file to be created.
		/// </summary>
		private const string CONSOLE_INF = "console-inf";
		public const string CONSOLE_TYPES_SERVER_DEFINITION_FILE = "console-types.xml";

		/// <summary>
		/// Gets the spring configuration console types file.
		/// </summary>
		/// <value>The spring configuration console types file.</value>
		public string SpringConsoleTypesFile
		{
			get
			{
				// Built from BaseDirectory, so a BaseDirectory of "cache" gives
				// "cache\spring-console-types.xml". A null BaseDirectory makes Path.Combine throw
				// ArgumentNullException.
				return Path.Combine(BaseDirectory, "spring-console-types.xml");
			}
		}

		/// <summary>
		/// Gets the console inf directory.
		/// </summary>
		/// <value>The console inf directory.</value>
		public string ConsoleInfDirectory
		{
			get
			{
				// For example, a BaseDirectory of "cache" gives "cache\console-inf".
				return Path.Combine(BaseDirectory, CONSOLE_INF);
			}
		}

		/// <summary>
		/// Gets the console types file.
		/// </summary>
		/// <value>The console types file.</value>
		public string ConsoleTypesFile
		{
			get
			{
				return Path.Combine(BaseDirectory, CONSOLE_TYPES_SERVER_DEFINITION_FILE);
			}
		}

		/// <summary>
		/// The base directory that the files will be saved into locally.
		/// </summary>
		/// <value></value>
		public string BaseDirectory
		{
			get;
			set;
		}

		/// <summary>
		/// Name of the server.
		/// </summary>
		/// <value></value>
		public string ServerName
		{
			get;
			set;
		}

		/// <summary>
		/// ViewArchive that the download is coming from.
		/// </summary>
		/// <value></value>
		public ViewArchive ViewArchive
		{
			get;
			set;
		}

		/// <summary>
		/// The download is the first time the file was downloaded to local file system.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is first download; otherwise, <c>false</c>.
		/// </value>
		public bool IsFirstDownload
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Hashes a ViewArchive name, to access a list of items that are contained with in the ViewArchive.
	/// </summary>
	public class ViewArchiveMap
	{
		/// <summary>
		/// Keeps one list per archive name, and each item is stored once per archive; duplicates
		/// are ignored. A null archive name throws from the Hashtable.
		/// </summary>
		public void Add(string archiveName, string item)
		{
			// The Hashtable indexer yields null for an unknown name, which sends the first item
			// into a new list.
			List<string> items = viewArchiveMap[archiveName] as List<string>;
			if (items != null)
			{
				if (!items.Contains(item))
				{
					items.Add(item);
				}
			}
			else
			{
				List<string> newItemlist = new List<string>();
				newItemlist.Add(item);
				viewArchiveMap.Add(archiveName, newItemlist);
			}
		}

		public List<string> Get(string archiveName)
		{
			// Returns null for an archive never added. Otherwise it returns the stored list
			// itself, so changes to it show in the map.
			return viewArchiveMap[archiveName] as List<string>;
		}

		private Hashtable viewArchiveMap = new Hashtable();
	}
}
