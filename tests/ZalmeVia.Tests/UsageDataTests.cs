/*
 * Drives UsageDataViewModel through an EventAggregator and records each FlowratesChanged it
 * publishes, checking that entering one flow fills the coupled ones, that a change of flow unit
 * republishes the flows converted to m³/h, and that summer mode couples winter and summer values.
 */
using System.Collections.Generic;
using ARotor;
using Caliburn.Micro;
using Xunit;
using ZalmeVia.Events;
using ZalmeVia.ViewModels;

namespace ZalmeVia.Tests
{
    /// <summary>
    /// Subscribing the test itself as a handler collects every message in received.
    /// </summary>
    public class UsageDataTests : IHandle<FlowratesChanged>
    {
        private readonly List<FlowratesChanged> received = new List<FlowratesChanged>();

        public void Handle(FlowratesChanged message) => received.Add(message);

        [Fact]
        public void Entered_flows_are_coupled_converted_and_published_in_cubic_metres_per_hour()
        {
            var events = new EventAggregator();
            events.Subscribe(this);
            var usage = new UsageDataViewModel(events);

            usage.SupplyFlowWinter = 1500;
            Assert.Equal(1500, usage.ExtractFlowWinter);
            // One change gives exactly one message, carrying the coupled extract flow too.
            FlowratesChanged message = Assert.Single(received);
            Assert.Equal(1500, message.SupplyFlowWinter);
            Assert.Equal(1500, message.ExtractFlowWinter);
            Assert.False(message.SummerMode);

            received.Clear();
            usage.SelectedFlowrateDimension = FlowrateDimension.m3s.GetDescription();
            message = Assert.Single(received);
            // With kg/h selected the entered 1500 is taken as mass and divided by the standard
            // density.
            Assert.Equal(1500 / AirStateData.StandardDensity, message.SupplyFlowWinter, 9);
            Assert.Equal(1500 / AirStateData.StandardDensity, usage.ExtractVolFlowWinter, 9);

            usage.SelectedFlowrateDimension = FlowrateDimension.m3.GetDescription();
            usage.SummerMode = true;
            received.Clear();
            // In summer mode one winter supply entry fills summer supply, summer extract and
            // winter extract.
            usage.SupplyFlowWinter = 2000;
            Assert.Equal(2000, usage.SupplyFlowSummer);
            Assert.Equal(2000, usage.ExtractFlowSummer);
            message = Assert.Single(received);
            Assert.True(message.SummerMode);
            Assert.Equal(2000, message.ExtractFlowSummer);
            Assert.Equal(2000, message.ExtractFlowWinter);

            // In summer mode the winter extract alone publishes too.
            received.Clear();
            usage.ExtractFlowWinter = 1800;
            message = Assert.Single(received);
            Assert.Equal(1800, message.ExtractFlowWinter);
            Assert.Equal(2000, message.ExtractFlowSummer);
        }
    }
}
