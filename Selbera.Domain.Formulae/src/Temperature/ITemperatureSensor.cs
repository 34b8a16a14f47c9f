namespace Selbera.Domain.Formulae.Temperature
{
    /// <summary>
    /// Defines the interface of the temperature sensor.
    /// </summary>
    public interface ITemperatureSensor
    {
        /// <summary>
        /// Gets the temperature sensor id.
        /// </summary>
        /// <value>
        /// The temperature sensor id.
        /// </value>
        string Id { get; }
        /// <summary>
        /// Gets the temperature sensor name.
        /// </summary>
        /// <value>
        /// The temperature sensor name.
        /// </value>
        string Name { get; }

        /// <summary>
        /// Gets the name of the officinal.
        /// </summary>
        /// <value>
        /// The name of the officinal.
        /// </value>
        string OfficalName { get; }

        /// <summary>
        /// Gets the sn.
        /// </summary>
        /// <value>
        /// The sn.
        /// </value>
        string Sn { get; }

        /// <summary>
        /// Gets the minimum temperature.
        /// </summary>
        /// <value>
        /// The temperature min.
        /// </value>
        double TMin { get; }
        /// <summary>
        /// Gets the maximum temperature.
        /// </summary>
        /// <value>
        /// The temperature max.
        /// </value>
        double TMax { get; }

        /// <summary>
        /// Gets the electrical unit id.
        /// </summary>
        /// <value>
        /// The electrical unit id.
        /// </value>
        int ElectricalUnitId { get; }

        /// <summary>
        /// Gets the temperature unit id.
        /// </summary>
        /// <value>
        /// The temperature unit id.
        /// </value>
        int TemperatureUnitId { get; }
        /// <summary>
        /// Gets or sets the binding sensor information.
        /// </summary>
        /// <value>
        /// The binding sensor information.
        /// </value>
        object BindingSensorInfo { get; set; }

        /// <summary>
        /// Converts to temperature.
        /// </summary>
        /// <param name="elecParam">The electric parameter.</param>
        /// <returns></returns>
        double ConvertToTemperature(double elecParam);

        /// <summary>
        /// Converts to temperature.
        /// </summary>
        /// <param name="value">The parameters.</param>
        /// <returns></returns>
        double ConvertToTemperature(params double[] value);
        /// <summary>
        /// Converts to electrical.
        /// </summary>
        /// <param name="celsius">The celsius.</param>
        /// <returns></returns>
        double ConvertToElectrical(double celsius);
        /// <summary>
        /// Converts to electrical.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        double ConvertToElectrical(params double[] value);
        
    }
}
