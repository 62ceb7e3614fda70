/*
 * Builds console items for empty and error stages and registers, on demand, Spring object
 * definitions for their painters. Each painter definition is a DefaultPainter named "Empty" or
 * "Error" followed by the stage name, built with an image, report support off and the stage name.
 * A definition is registered only when the context is configurable and does not hold that name
 * yet, so repeat calls reuse it.
 */
using System;
using Spring.Context;
using Spring.Objects.Factory.Support;
using Elvizo.ESD.Managers.Painters;
using Elvizo.ESD.SAL.DataTypes;
using Spring.Objects.Factory.Config;
using Spring.Objects.Factory;

namespace Elvizo.ESD.Dataflows.Stages
{
  public class StageInfoHelper : IApplicationContextAware
  {
    /// <summary>
    /// Spring assigns this when the container creates the helper; without a configurable context no
    /// painter definitions are registered.
    /// </summary>
    public IApplicationContext ApplicationContext
    {
      get; set;
    }

    public StageInfo CreateEmptyStageInfo(string stageName, EmptyStageDescriptor emptyStageDescriptor)
    {
      ConsoleItem consoleItem = CreateErrorStageConsoleItem(stageName);
      // The StageInfo is named after the descriptor while its console item uses stageName, and it
      // is given the error console item.
      return new StageInfo(emptyStageDescriptor.name, emptyStageDescriptor, consoleItem);
    }

    public ConsoleItem CreateEmptyStageConsoleItem(string stageName)
    {
      // Differs from the error item only in its view definition and in using the "Empty" painter.
      return new ConsoleItem()
          {
            Name = stageName,
            ModelDefinition = "DefaultStageModel",
            ViewDefinition = "GenericOptionsView",
            PainterDefinition = ResolveEmptyPainterObjectDefinition(stageName),
            Help = new Managers.Help.DefaultHelp(),
            Configuration = string.Empty
          };
    }

    public ConsoleItem CreateErrorStageConsoleItem(string stageName)
    {
      return new ConsoleItem()
      {
        Name = stageName,
        ModelDefinition = "DefaultStageModel",
        ViewDefinition = "ErrorView",
        PainterDefinition = ResolveErrorPainterObjectDefinition(stageName),
        Help = new Managers.Help.DefaultHelp(),
        Configuration = string.Empty
      };
    }

    private string ResolveEmptyPainterObjectDefinition(string stageName)
    {
      // Example: stage "sorter" yields "Emptysorter".
      string painterDefinition = "Empty" + stageName;

      IConfigurableApplicationContext configurableApplicationContext = ApplicationContext as IConfigurableApplicationContext;
      if (configurableApplicationContext != null)
      {
        // Skipping an existing name keeps the first registration for each stage name.
        if (!ApplicationContext.ContainsObjectDefinition(painterDefinition))
        {
          IObjectDefinitionRegistry registry = (IObjectDefinitionRegistry)configurableApplicationContext.ObjectFactory;
          if (registry != null)
          {
            // Indexed arguments 0 to 2 fill DefaultPainter's constructor: image file, report flag,
            // stage name.
            IObjectDefinition myOD = new DefaultObjectDefinitionFactory().CreateObjectDefinition(typeof(DefaultPainter).FullName, null, AppDomain.CurrentDomain);
            myOD.ConstructorArgumentValues.AddIndexedArgumentValue(0, "component.png");
            myOD.ConstructorArgumentValues.AddIndexedArgumentValue(1, false); // no report support
            myOD.ConstructorArgumentValues.AddIndexedArgumentValue(2, stageName);
            registry.RegisterObjectDefinition(painterDefinition, myOD);
          }
        }
      }
      // The name is returned even when nothing was registered, as happens with a context that is
      // not configurable.
      return painterDefinition;
    }

    private string ResolveErrorPainterObjectDefinition(string stageName)
    {
      // Example: stage "sorter" yields "Errorsorter", built like the empty painter but with a
      // different image.
      string painterDefinition = "Error" + stageName;

      IConfigurableApplicationContext configurableApplicationContext = ApplicationContext as IConfigurableApplicationContext;
      if (configurableApplicationContext != null)
      {
        if (!ApplicationContext.ContainsObjectDefinition(painterDefinition))
        {
          IObjectDefinitionRegistry registry = (IObjectDefinitionRegistry)configurableApplicationContext.ObjectFactory;
          if (registry != null)
          {
            IObjectDefinition myOD = new DefaultObjectDefinitionFactory().CreateObjectDefinition(typeof(DefaultPainter).FullName, null, AppDomain.CurrentDomain);
            myOD.ConstructorArgumentValues.AddIndexedArgumentValue(0, "stageNotExist.png");
            myOD.ConstructorArgumentValues.AddIndexedArgumentValue(1, false); // no report support
            myOD.ConstructorArgumentValues.AddIndexedArgumentValue(2, stageName);
            registry.RegisterObjectDefinition(painterDefinition, myOD);
          }
        }
      }
      return painterDefinition;
    }

  }
}
