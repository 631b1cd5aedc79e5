/*
 * Each test opens one calculator from the main menu, types its inputs, taps its button and
 * compares the Arabic text of the result WebView, a label, the button's enabled state or a view's
 * visibility. App.Calculate types only the fields it is given, so every later calculation in a
 * test keeps the earlier values of the other fields. The expected numbers follow from the inputs
 * by plain arithmetic, as worked out at each test.
 */
using Android;
using Android.Views;
using Xunit;

namespace PoultryExpert.Tests
{
    public class CalculatorTests
    {
        [Fact]
        public void WaterGivesLitresForTheFlockAndPerThousandBirds()
        {
            App.Start();
            App.Open("layWater", "WaterCalc");
            App.Calculate("btnCalc", "etFAge", "10", "etFSize", "5000");
            // For 5000 birds the flock figure is five times the per-thousand one: 560 / 5 = 112.
            Assert.Contains("للقطيع: 560 لتر يومياً لكل 1000 طائر: 112 لتر", App.Page("webView2"));

            // Winter halves both figures: 280 and 56.
            App.Tap("radioWinter");
            App.Tap("btnCalc");
            Assert.Contains("للقطيع: 280 لتر يومياً لكل 1000 طائر: 56 لتر", App.Page("webView2"));
        }

        [Fact]
        public void FeedGivesDailyAndCumulativeFeedByTableOrEquation()
        {
            App.Start();
            App.Open("layFeed", "FeedCalc");
            App.Calculate("btnCalc", "etFAge", "10", "etFSize", "5000");
            string page = App.Page("webView2");
            // 43 g times 5000 birds gives 215 kg, which is 8.6 sacks of 25 kg, 4.3 of 50 kg and
            // 0.215 t, shown rounded as 0.22.
            Assert.Contains("الطائر: 43 جرام", page);
            Assert.Contains("القطيع يومياً: 215 كجم = 8.6 شيكارة 25 كجم = 4.3 شيكارة 50 كجم = 0.22 طن", page);
            Assert.Contains("التراكمي للقطيع: 905 كجم", page);

            App.Tap("radio_eq");
            App.Tap("btnCalc");
            page = App.Page("webView2");
            // By the equation the bird gets 45 g, so the flock gets 45 × 5000 = 225 kg.
            Assert.Contains("الطائر: 45 جرام", page);
            Assert.Contains("القطيع يومياً: 225 كجم", page);
            Assert.Contains("التراكمي للقطيع: 1012.5 كجم", page);
        }

        [Fact]
        public void FcrShowsTheRatioWithTheTitleAndColourOfItsRange()
        {
            App.Start();
            App.Open("layFCR", "FCRCalc");
            // FCR is intake over weight: 1600 / 1000 = 1.6, rated in the middle range, whose
            // colour the page data carries.
            App.Calculate("btn_calc", "et_f_intake_avg", "1600", "et_f_weight_avg", "1000");
            Assert.Equal("معامل التحويل الغذائي: 1.6 التقييم: متوسط", App.Page("wv_result"));
            Assert.Contains("color:#F5AF06", ((Android.Webkit.WebView)Phone.Find("wv_result")).Data, System.StringComparison.OrdinalIgnoreCase);

            // The after-sale option relabels both fields to whole-flock totals in kg.
            App.Tap("radio_after");
            Assert.Equal("إجمالي العلف المستهلك (كجم)", App.Text("tv_f_intake_avg"));
            Assert.Equal("إجمالي وزن الطيور المباعة (كجم)", App.Text("tv_f_weight_avg"));
        }

        [Fact]
        public void VentilationCountsFansByAreaOrByVolume()
        {
            App.Start();
            App.Open("layVent", "VentCalc");
            App.Calculate("btn_calc", "et_h_area", "1000", "et_fan_cap", "500");
            Assert.Contains("عدد المراوح المطلوبة: 2 مروحة بقدرة 500", App.Page("wv_result"));

            App.Tap("rbWinter");
            App.Tap("btn_calc");
            Assert.Contains("عدد المراوح المطلوبة: 1 مروحة", App.Page("wv_result"));

            App.Tap("rbSummer");
            // radio_b switches from area to volume, which brings in the house height field.
            App.Tap("radio_b");
            App.Calculate("btn_calc", "et_h_height", "300");
            Assert.Contains("عدد المراوح المطلوبة: 2 مروحة", App.Page("wv_result"));
        }

        [Fact]
        public void TemperatureGivesTheIdealDegreeBySimpleOrAccurateMethod()
        {
            App.Start();
            App.Open("layTemp", "TempCalc");
            App.Calculate("btn_Calc", "et_FlockAge", "10", "et_FlockSize", "5000", "et_house_area", "500", "et_weight_avg", "400");
            // The humidity field shows 50 after the first calculation.
            Assert.Equal("{50}", Phone.Find("et_humidity").Describe());
            Assert.Equal("درجة الحرارة المثالية: 30 درجة مئوية", App.Page("webView_result"));
            // Only flock size and weight change here, and the ideal degree stays 30 at age 10.
            App.Calculate("btn_Calc", "et_FlockSize", "20000", "et_weight_avg", "800");
            Assert.Equal("درجة الحرارة المثالية: 30 درجة مئوية", App.Page("webView_result"));
            App.Calculate("btn_Calc", "et_FlockAge", "30");
            Assert.Equal("درجة الحرارة المثالية: 22 درجة مئوية", App.Page("webView_result"));

            // At age 40 the simple method gives the same 22 as the accurate one gave at 30.
            App.Tap("radio_simp");
            App.Calculate("btn_Calc", "et_FlockAge", "40");
            Assert.Equal("درجة الحرارة المثالية: 22 درجة مئوية", App.Page("webView_result"));
        }

        [Fact]
        public void LivabilityGivesLivabilityAndMortalityPercentages()
        {
            App.Start();
            App.Open("layLivability", "LivabilityCalc");
            App.Calculate("btn_Calc", "et_AllBirdsCount", "1000", "et_deathCount", "50");
            // 50 deaths of 1000 birds give 950 / 1000 = 95% livability and 5% mortality, with two
            // decimals.
            Assert.Equal("نسبة الحيوية: 95.00% نسبة النفوق: 5.00%", App.Page("webView_result"));
            App.Calculate("btn_Calc", "et_deathCount", "0");
            Assert.Equal("نسبة الحيوية: 100.00% نسبة النفوق: 0.00%", App.Page("webView_result"));
            // More deaths than birds turns the button off.
            App.Type("et_deathCount", "1001");
            Assert.False(App.Enabled("btn_Calc"));
        }

        [Fact]
        public void PeiShowsTheIndexWithItsRating()
        {
            App.Start();
            App.Open("layPEI", "PEICalc");
            App.Calculate("btnCalc", "etStartFlockSize", "10000", "etSoldAge", "35", "etSoldSize", "9500", "etSoldWeight", "19000", "etFeedWeight", "32300");
            // 95% livability × 2 kg average weight (19000 / 9500) ÷ (35 days × FCR 1.7 from 32300
            // / 19000) × 100 = 319.33.
            Assert.Equal("مؤشر كفاءة الإنتاج: 319.33 التقييم: متوسط", App.Page("wbResults"));
            // Half a kilo more on each weight lifts the index to 319.34, so decimal inputs are
            // read.
            App.Calculate("btnCalc", "etSoldWeight", "19000.5", "etFeedWeight", "32300.5");
            Assert.Equal("مؤشر كفاءة الإنتاج: 319.34 التقييم: متوسط", App.Page("wbResults"));
            // Changing an input after a result hides the gauge.
            App.Type("etSoldAge", "36");
            Assert.Equal(ViewStates.Gone, Phone.Find("gaugeView").Visibility);
        }

        [Fact]
        public void TheGaugeReadsDownwardRangesTheirBoundariesAndValuesBeyondBothEnds()
        {
            App.Start();
            App.Open("layFCR", "FCRCalc");
            // The intake goes over a fixed 1000 kg weight, so intake 2200 is FCR 2.2; a lower
            // ratio rates better, and 3.0 and 1.0 lie beyond the two ends of the ranges.
            void Rating(string intake, string expected)
            {
                App.Calculate("btn_calc", "et_f_intake_avg", intake, "et_f_weight_avg", "1000");
                Assert.EndsWith("التقييم: " + expected, App.Page("wv_result"));
            }
            Rating("2200", "ضعيف جداً");
            Rating("1800", "ضعيف");
            Rating("1450", "جيد");
            Rating("3000", "ضعيف جداً");
            Rating("1000", "ممتاز");
        }

        [Fact]
        public void TheCalculateButtonWaitsForEveryFieldAboveZero()
        {
            App.Start();
            App.Open("layWater", "WaterCalc");
            Assert.False(App.Enabled("btnCalc"));
            App.Type("etFAge", "10");
            Assert.False(App.Enabled("btnCalc"));
            App.Type("etFSize", "0");
            Assert.False(App.Enabled("btnCalc"));
            App.Type("etFSize", "5000");
            Assert.True(App.Enabled("btnCalc"));
            App.Type("etFAge", "0");
            Assert.False(App.Enabled("btnCalc"));
            // Phone.Tap returns a message for a disabled view instead of clicking it.
            Assert.Equal("btnCalc is disabled", Phone.Tap("btnCalc"));

            // The app restarts within the test to check the ventilation screen's volume mode.
            App.Start();
            App.Open("layVent", "VentCalc");
            App.Tap("radio_b");
            App.Type("et_h_area", "1000");
            App.Type("et_fan_cap", "500");
            // In volume mode the button also waits for the height.
            Assert.False(App.Enabled("btn_calc"));
            App.Type("et_h_height", "300");
            Assert.True(App.Enabled("btn_calc"));
        }

        [Fact]
        public void OutOfRangeInputsGetTheirMessages()
        {
            App.Start();
            App.Open("layVent", "VentCalc");
            App.Calculate("btn_calc", "et_h_area", "1000", "et_fan_cap", "40");
            // A fan capacity under 50 is refused with its message.
            Assert.Equal("يجب ألا تقل قدرة المروحة عن 50.", App.Page("wv_result"));
            App.Calculate("btn_calc", "et_h_area", "0", "et_fan_cap", "500");
            Assert.Equal("يجب أن تكون المساحة أكبر من صفر.", App.Page("wv_result"));
            App.Tap("radio_b");
            App.Calculate("btn_calc", "et_h_area", "1000", "et_h_height", "0");
            Assert.Equal("يجب أن يكون الارتفاع أكبر من صفر.", App.Page("wv_result"));

            App.Start();
            App.Open("layFeed", "FeedCalc");
            App.Calculate("btnCalc", "etFAge", "70", "etFSize", "5000");
            // The feed table covers ages 1 to 64 days, so age 70 is refused.
            Assert.Equal("يجب أن يكون العمر من 1 إلى 64 يوماً.", App.Page("webView2"));

            App.Start();
            App.Open("layTemp", "TempCalc");
            App.Tap("radio_simp");
            App.Calculate("btn_Calc", "et_FlockAge", "65");
            Assert.Equal("يجب أن يكون العمر من 1 إلى 64 يوماً.", App.Page("webView_result"));
        }
    }
}
