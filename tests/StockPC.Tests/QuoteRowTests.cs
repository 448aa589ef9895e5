/*
 * Checks that StockViewModel recolours the last price against ytp and raises PropertyChanged, and
 * that LastVolume holds the rise over its previous value.
 */
using System.Collections.Generic;
using StockPC.Models;
using StockPC.ViewModelsKLine;
using Xunit;

namespace StockPC.Tests
{
    /// <summary>
    /// The quote row that the quote lists bind to, as the quote handlers set it.
    /// </summary>
    public class QuoteRowTests
    {
        [Fact]
        public void LastPrice_CrossingThePreviousClose_RaisesItsColour()
        {
            var row = new StockViewModel(new QuotationEntity { sd = "600000", ytp = 10, cp = 10.2 });
            var raised = new List<string>();
            row.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            Assert.Equal("Red", row.LastPriceColor);

            // Falling from 10.2 to 9.8 crosses ytp 10, so the colour turns from Red to #00ff00.
            row.cp = 9.8;
            Assert.Contains("LastPriceColor", raised);
            Assert.Equal("#00ff00", row.LastPriceColor);
        }

        [Fact]
        public void LastVolume_HoldsTheRiseOverTheLastValueAndNotifies()
        {
            var row = new StockViewModel(new QuotationEntity { sd = "600000" });
            var raised = new List<string>();
            row.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            row.LastVolume = 500;
            Assert.Equal(500, row.LastVolume);
            Assert.Single(raised);
            row.LastVolume = 700;
            // 700 after 500 reads back as the difference 200, while the first set, with nothing
            // before it, kept the full 500 and raised one notification.
            Assert.Equal(200, row.LastVolume);
        }
    }
}
