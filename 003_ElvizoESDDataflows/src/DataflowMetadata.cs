/*
 * Holds the descriptive and configuration data of one dataflow as plain get/set properties over
 * private fields: identity, version, vendor, options, audit stamps, report settings, notifications
 * and service exposures. The default constructor stamps both creator and modifier with the user
 * name of the current ServiceFacade connection and the local time. The copy constructor carries
 * over only some properties, so ConversionMetadata, MaximumMalformedRecords, Exposed and
 * DataflowType start at their field defaults in the copy. RegenerateAllIDs gives each notification
 * a fresh GUID, and IsJob checks the type against DataflowType.Job.
 */
using System;
using System.ComponentModel;
using Elvizo.ESD.SAL.DataTypes;
using Elvizo.ESD.SAL;

namespace Elvizo.ESD.Dataflows
{
	/// <summary>
	/// Stores information about a dataflow
	/// </summary>
	public class DataflowMetadata : Flows.IFlowMetadata
	{
		/// <summary>
		/// Property name string; nothing in this class reads it.
		/// </summary>
		public static string MAXIMUM_MALFORMED_RECORDS_PROPERTY = "maximum_malformed_records";
		/// <summary>
		/// Initial value of MaximumMalformedRecords, so new and copied metadata both start at it.
		/// </summary>
		public static long USE_GLOBAL_DEFAULT = 0;		//this *must* be zero

		public DataflowMetadata()
		{
			// The time is read twice with DateTime.Now, so CreatedOn and ModifiedOn can differ by
			// a few ticks.
			createdBy = ServiceFacade.Instance.Connection.UserName;
			createdOn = DateTime.Now;	
			modifiedBy = ServiceFacade.Instance.Connection.UserName;
			modifiedOn = DateTime.Now;
		}

		public DataflowMetadata(DataflowMetadata fromMetadata)
		{
			// A null fromMetadata throws NullReferenceException here. Reference-typed values are
			// assigned, not copied. The copy therefore shares the source's Notifications array, so
			// RegenerateAllIDs on either object rewrites the IDs seen by both.
			ID = fromMetadata.ID;
			DataflowOptions = fromMetadata.DataflowOptions;
			Version = fromMetadata.Version;
			Vendor = fromMetadata.Vendor;
			CreatedBy = fromMetadata.CreatedBy;
			CreatedOn = fromMetadata.CreatedOn;
			ModifiedBy = fromMetadata.ModifiedBy;
			ModifiedOn = fromMetadata.ModifiedOn;
			ReportOptions = fromMetadata.ReportOptions;
			Notifications = fromMetadata.Notifications;
			ServiceExposures = fromMetadata.ServiceExposures;
		}

		#region Props


		public string ID
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
			}
		}

		public string Vendor
		{
			get
			{
				return vendor;
			}
			set
			{
				vendor = value;
			}
		}

		/// <summary>
		/// Get/Set the conversion metadata (this will be null for dataflows that are not
		/// a source conversion dataflow).
		/// </summary>
		[Browsable(false)]
		public ConversionMetadata ConversionMetadata
		{
			get
			{
				return conversionMetadata;
			}
			set
			{
				conversionMetadata = value;
			}
		}

		[Browsable(false)]
		public DataflowOptionCollection DataflowOptions
		{
			get
			{
				return dataflowOptions;
			}
			set
			{
				dataflowOptions = value;
			}
		}

		public long MaximumMalformedRecords
		{
			get
			{
				return maximumMalformedRecords;
			}
			set
			{
				maximumMalformedRecords = value;
			}
		}

		public bool Exposed
		{
			get
			{
				return exposed;
			}
			set
			{
				exposed = value;
			}
		}

		[Browsable(false)]
		public DataflowType DataflowType
		{
			get
			{
				return dataflowType;
			}
			set
			{
				dataflowType = value;
			}
		}
		
		[ReadOnly(true)]
		public string CreatedBy
		{
			get
			{
				return createdBy;
			}
			set
			{
				createdBy = value;
			}
		}

		[ReadOnly(true)]
		public System.DateTime CreatedOn
		{
			get
			{
				return createdOn;
			}
			set
			{
				createdOn = value;
			}
		}
		
		[ReadOnly(true)]
		public string ModifiedBy
		{
			get
			{
				return modifiedBy;
			}
			set
			{
				modifiedBy = value;
			}
		}

		[ReadOnly(true)]
		public System.DateTime ModifiedOn
		{
			get
			{
				return modifiedOn;
			}
			set
			{
				modifiedOn = value;
			}
		}

		[Browsable(false)]
		public ReportConfiguration ReportOptions
		{
			get
			{
				return reportOptions;
			}
			set
			{
				reportOptions = value;
			}
		}

		/// <summary>
		/// Get/Set the notification definitions
		/// </summary>
		[Browsable(false)]
		public NotificationDefinition[] Notifications
		{
			get
			{
				return notifications;
			}
			set
			{
				notifications = value;
			}
		}

		public DataflowDefinitionServiceExposures ServiceExposures
		{
			get
			{
				return serviceExposures;
			}
			set
			{
				serviceExposures = value;
			}
		}
		#endregion

		/// <summary>
		/// Regenerates all the IDs embedded in the metadata, such as the notification IDs
		/// </summary>
		public void RegenerateAllIDs()
		{
			// A null array is skipped, and an empty one changes nothing.
			if(notifications != null)
			{
				foreach(NotificationDefinition notification in notifications)
				{
					notification.id = Guid.NewGuid().ToString();
				}
			}
		}

		public bool IsJob()
		{
			// True only when the stored type equals DataflowType.Job.
			return (this.dataflowType.Equals(DataflowType.Job));
		}		

		#region Members
		string id = string.Empty;
		string version = string.Empty;
		string vendor = string.Empty;
		long maximumMalformedRecords = USE_GLOBAL_DEFAULT;
		string createdBy = string.Empty;
		DateTime  createdOn = DateTime.MinValue;
		string modifiedBy = string.Empty;
		DateTime  modifiedOn = DateTime.MinValue;
		DataflowOptionCollection dataflowOptions;
		ConversionMetadata conversionMetadata;
		bool exposed;
		DataflowType dataflowType;
		ReportConfiguration reportOptions;
		NotificationDefinition[] notifications;
		DataflowDefinitionServiceExposures serviceExposures;
		#endregion
	}
}
