/*
 * Describes a palette entry for a stage by the names of its model, view and painter definitions
 * plus help and configuration, and keeps a typed list of such entries with lookups. Name drops a
 * trailing ".xml", and DescriptorName falls back to Name when unset, so lookups by descriptor name
 * also match items that carry only a name.
 */
using System;
using System.Collections.Generic;
using Elvizo.ESD.Managers.Help;

namespace Elvizo.ESD.Dataflows.Stages
{
	public class ConsoleItem
	{
    private string descriptorName = string.Empty;
    
    private string name = string.Empty;

    /// <summary>
    /// Help and PainterDefinition start null while Configuration starts empty.
    /// </summary>
    public ConsoleItem()
    {
      Configuration = string.Empty;
      Help = null;
      PainterDefinition = null;
    }

		public string ModelDefinition
		{
			set;
			get;
		}

		public string ViewDefinition
		{
			set;
			get;
		}

    public string PainterDefinition
    {
      set;
      get;
    }

    public DefaultHelp Help
    {
      set;
      get;
    }

    public string Configuration
    {
      set; 
      get;
    }

    public bool HasErrors
    {
      set;
      get;
    }

    public string Name
    {
      get 
      {
        if (name != null 
          && name.EndsWith(".xml")) 
        {
          // Example: "sorter.xml" is returned as "sorter".
          return name.Substring(0, name.Length - 4);
        }
        return name;
      }

      set { name = value; }
    }

    public string DescriptorName
    {
      set
      {
        descriptorName = value;
      }
      get
      {
        // Both null and empty count as unset, so the trimmed Name is used.
        return string.IsNullOrEmpty(descriptorName) ? Name : descriptorName;
      }
    }

  }

  /// <summary>
  /// Class used to hold the meta data for the catergories specified in the configuration.
  /// </summary>
  /// <seealso cref="StageConsoleHierarchy" />
  /// <seealso cref="ConsoleItem" />
  public class StageConsoleItemCollection : System.Collections.CollectionBase
  {
    public StageConsoleItemCollection()
    {
    }

    public int Add(ConsoleItem consoleItem)
    {
      return List.Add(consoleItem);
    }

    public void Remove(ConsoleItem consoleItem)
    {
      List.Remove(consoleItem);
    }

    public void Insert(int index, ConsoleItem consoleItem)
    {
      List.Insert(index, consoleItem);
    }

    public ConsoleItem this[int index]
    {
      get
      {
        return this.List[index] as ConsoleItem;
      }
      set
      {
        this.List[index] = value;
      }
    }

    /// <summary>
    /// Compares against the trimmed Name and returns the first match, or null when none matches.
    /// </summary>
    public ConsoleItem FindByName(string name)
    {
      ConsoleItem consoleItem = null;
      foreach (object item in InnerList)
      {
        if (item is ConsoleItem)
        {
          ConsoleItem searchConsoleItem = item as ConsoleItem;
          if (searchConsoleItem.Name == name)
          {
            consoleItem = searchConsoleItem;
            break;
          }
        }
      }
      return consoleItem;
    }

    /// <summary>
    /// Returns every matching item, and an empty array rather than null when none match.
    /// </summary>
    public ConsoleItem[] FindByDescriptorName(string descriptorName)
    {
      System.Collections.ArrayList list = new System.Collections.ArrayList();
      foreach (object item in InnerList)
      {
        if (item is ConsoleItem)
        {
          ConsoleItem searchConsoleItem = item as ConsoleItem;
          if (searchConsoleItem.DescriptorName == descriptorName)
          {
            list.Add(searchConsoleItem);
          }
        }
      }
      return list.ToArray(typeof(ConsoleItem)) as ConsoleItem[];
    }

  }

}
