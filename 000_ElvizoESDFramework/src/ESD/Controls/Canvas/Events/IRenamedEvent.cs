using System;
using System.Drawing;
using Elvizo.ESD.ApplicationShell.Events;
using Elvizo.ESD.Controls.Canvas.Objects;

namespace Elvizo.ESD.Controls.Canvas.Events
{
    /// <summary>
    /// An event that tells of a name change from one name to another.
    /// </summary>
    public interface IRenamedEvent
    {
    }
}
