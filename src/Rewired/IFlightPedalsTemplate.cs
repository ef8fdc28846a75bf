using UnityEngine;

namespace Rewired {
    /// <summary>
    /// Template for pedal controllers: a left and right pedal axis plus a slide axis.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {

        /// <summary>
        /// Gets the left pedal element.
        /// </summary>
        IControllerTemplateAxis leftPedal { get; }

        /// <summary>
        /// Gets the right pedal element.
        /// </summary>
        IControllerTemplateAxis rightPedal { get; }

        /// <summary>
        /// Gets the slide axis.
        /// </summary>
        IControllerTemplateAxis slide { get; }
    }
}
