/*
 * Shows four fixed lighting programs as HTML tables, each pairing an age label with an hour count
 * by index. OnCreate fills the four label and hour array pairs and sets the table margins from
 * dimension-string resources. It then calls DisplayData, which builds one striped row set per
 * program and puts it into the {prog1} to {prog4} placeholders of the lighting_tables template.
 * Separate helpers load the notes and benefits pages into their own web views, and titles and side
 * animations are set up afterwards. readFromAssets reads a text asset into a single string.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Webkit;
using Android.Content;
using Android.Graphics;
using Android.Views;
using static IxviVel.Helper.Web;
using IxviVel.Helper;

namespace IxviVel.PoultryExpert
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/app_icon", Theme = "@style/AppTheme",
        Name = "org.ixvivel.PoultryExpert.LightingCalc", ConfigurationChanges = 
        ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class LightingCalc : BaseActivity
    {
        /// <summary>
        /// Age labels for program 1; index i pairs with program1_hours[i]. DisplayData loops over
        /// the label array, so the hours array must be at least as long; the same holds for every
        /// program pair below.
        /// </summary>
        private string[] program1_age;
        private int[] program1_hours;

        private string[] program2_age;
        private int[] program2_hours;

        private string[] program3_age;
        private int[] program3_hours;

        private string[] program4_age;
        private int[] program4_hours;

        /// <summary>
        /// Reads the named asset line by line and joins the lines with no separator, so line breaks
        /// are dropped: a file holding "a" and "b" on two lines returns "ab". The reader is closed
        /// only after a complete read.
        /// </summary>
        public string readFromAssets(string filename)
        {
            Java.IO.BufferedReader reader = 
                new Java.IO.BufferedReader(new Java.IO.InputStreamReader(Assets.Open(filename)));
            System.Text.StringBuilder dataBuilder = new System.Text.StringBuilder();
            string line = reader.ReadLine();
            while (line != null)
            {
                dataBuilder.Append(line);
                line = reader.ReadLine();
            }
            reader.Close();
            return dataBuilder.ToString();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            ShowStatusBar = true;
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.LightActivity);  

            ShowAbout("about_lighting");
            EnterAnimation();

            // These arrays are filled before DisplayData is called further down, because
            // DisplayData reads them.
            program1_age = new string [] {"يوم واحد", "من يومين" ,"متوسط وزن 150 جرام", "خمسة أيام قبل الذبح",
                "أربعة أيام قبل الذبح", "ثلاثة أيام قبل الذبح", "يومان قبل الذبح", "يوم واحد قبل الذبح"};
            // Programs 1 and 2 each have 8 labels and 8 hour values.
            program1_hours = new int[] {0, 1, 6, 5, 4, 3, 2, 1};

            program2_age = new string [] {"يوم واحد", "من يومين" ,"متوسط وزن 150 جرام", "من 21 يوم", 
                "من 28 يوم", "من 35 يوم","يومان قبل الذبح", "يوم واحد قبل الذبح"};
            program2_hours = new int[] {0, 1, 6, 5, 4, 3, 2, 1};

            program3_age = new string [] {"يوم واحد", "من يومين" ,"متوسط وزن 150 جرام", "من 21 يوم", 
                "من 28 يوم", "من 35 يوم", "من 42 يوم", "من 49 يوم", "ثلاثة أيام قبل الذبح", "يومان قبل الذبح", "يوم واحد قبل الذبح"};
            // Program 3 has 11 labels and 11 hour values.
            program3_hours = new int[] {0, 1, 8, 7, 6, 5, 4, 3, 3, 2, 1};

            program4_age = new string [] {"يوم واحد", "من يومين" ,"متوسط وزن 150 جرام", 
                "من 22 يوم", "من 28 يوم", "من 35 يوم", "من 42 يوم", "من 49 يوم", 
                "خمسة أيام قبل الذبح", "أربعة أيام قبل الذبح", "ثلاثة أيام قبل الذبح", "يومان قبل الذبح", "يوم واحد قبل الذبح"};
            // Program 4 has 13 labels and 13 hour values, the longest table.
            program4_hours = new int[] {0, 1, 10, 9, 8, 7, 6, 5, 5, 4, 3, 2, 1};

            Android.Graphics.Typeface titleFont = Fonts.GetTypeface(this, Fonts.DroidKufiBold);
            TextView TitleLbl = FindViewById<TextView>(Resource.Id.titleLbl);
            TitleLbl.Typeface = titleFont;
            TitleLbl.Text = GetStringValue("lighting_title");

            View tableRows = FindViewById<WebView>(Resource.Id.TableRows);
            ViewGroup.MarginLayoutParams mlp = (ViewGroup.MarginLayoutParams) tableRows.LayoutParameters;
            // The margin resource is parsed after stripping "dip"; a failed parse leaves 0, and
            // the truncated pixel values replace the margins from the layout.
            float tableBottomMargin_dpi;
            Single.TryParse(GetText(Resource.String.tableBottomMargin_dpi).Replace("dip", ""),
                out tableBottomMargin_dpi);
            float tableTopMargin_dpi;
            Single.TryParse(GetText(Resource.String.tableTopMargin_dpi).Replace("dip", ""),
                out tableTopMargin_dpi);
            int tableBottomMargin_px = (int)Layout.DpToPixels(tableBottomMargin_dpi, this);
            int tableTopMargin_px = (int)Layout.DpToPixels(tableTopMargin_dpi, this);
            mlp.BottomMargin = tableBottomMargin_px; //can be negative to upscale
            mlp.TopMargin = tableTopMargin_px; //can be negative to upscale
            tableRows.LayoutParameters = mlp;
            tableRows.RequestLayout();

            // Must come after the program arrays are filled above, or DisplayData would read null
            // arrays.
            DisplayData();
            ShowImportantNotes();
            ShowBenefits();
            ShowDisclaimer();

            WebView aniRed_right = FindViewById<WebView>(Resource.Id.aniRed_right);
            WebView aniRed_left = FindViewById<WebView>(Resource.Id.aniRed_left);
            // Both side views get the same animation and differ only in the first boolean flag.
            Layout.SetImageToWebViewAsync(this, aniRed_right, "light_ani", true, true, 71);
            Layout.SetImageToWebViewAsync(this, aniRed_left, "light_ani", false, true, 71);

            TextView about_titleLbl = FindViewById<TextView>(Resource.Id.about_titleLbl);
            TextView show_programs = FindViewById<TextView>(Resource.Id.show_programs);
            TextView important_notes_title = FindViewById<TextView>(Resource.Id.important_notes_title);
            TextView darkness_benefits_title = FindViewById<TextView>(Resource.Id.darkness_benefits_title);
            TextView disclaimer_title = FindViewById<TextView>(Resource.Id.disclaimer_title);
            about_titleLbl.Typeface = titleFont;
            show_programs.Typeface = titleFont;
            important_notes_title.Typeface = titleFont;
            darkness_benefits_title.Typeface = titleFont;
            disclaimer_title.Typeface = titleFont;
            about_titleLbl.Text = GetStringValue("about_title");
            disclaimer_title.Text = GetStringValue("disclaimer_title");
            important_notes_title.Text = GetStringValue("important_notes_title");
            show_programs.Text = GetStringValue("show_programs");
            darkness_benefits_title.Text = GetStringValue("darkness_benefits_title");
        }

        void DisplayData()
        {
            WebView webvResults = FindViewById<WebView>(Resource.Id.TableRows);
            // Each web view in this class is given a hardware layer before its content is loaded.
            webvResults.SetLayerType(LayerType.Hardware, null);

            // The template holds {prog1} to {prog4}, and each placeholder is replaced in turn by
            // its program's rows. If a placeholder is missing from the template, that program's
            // rows are simply not shown.
            string html = GetStringValue("lighting_tables");
            //program1
            string rows_prog1 = "";
            // For program 1 this gives eight rows, with indexes 1, 3, 5 and 7 striped yellow. Each
            // hour value is written into its cell as decimal text.
            for (int i = 0; i < program1_age.Length; i++)
            {
                // The labels are inserted as they are, without HTML encoding.
                string td_category = "<td>" + program1_age[i] + "</td>";
                string td_data = "<td>" + program1_hours[i] + "</td>";

                string d_tr = "<tr>" + td_category + td_data + "</tr>";
                if (i % 2 != 0)
                {
                    d_tr = "<tr style=\"background-color:#ffee5d;\">" + td_category + td_data + "</tr>";
                }
                rows_prog1 += d_tr;
            }
            html = html.Replace("{prog1}", rows_prog1);

            //program2
            string rows_prog2 = "";
            for (int i = 0; i < program2_age.Length; i++)
            {
                string td_category = "<td>" + program2_age[i] + "</td>";
                string td_data = "<td>" + program2_hours[i] + "</td>";

                string d_tr = "<tr>" + td_category + td_data + "</tr>";
                if (i % 2 != 0)
                {
                    d_tr = "<tr style=\"background-color:#ffee5d;\">" + td_category + td_data + "</tr>";
                }
                rows_prog2 += d_tr;
            }
            html = html.Replace("{prog2}", rows_prog2);

            //program3
            string rows_prog3 = "";
            // Program 3 yields eleven rows, with indexes 1, 3, 5, 7 and 9 striped.
            for (int i = 0; i < program3_age.Length; i++)
            {
                string td_category = "<td>" + program3_age[i] + "</td>";
                string td_data = "<td>" + program3_hours[i] + "</td>";

                string d_tr = "<tr>" + td_category + td_data + "</tr>";
                if (i % 2 != 0)
                {
                    d_tr = "<tr style=\"background-color:#ffee5d;\">" + td_category + td_data + "</tr>";
                }
                rows_prog3 += d_tr;
            }
            html = html.Replace("{prog3}", rows_prog3);

            //program4
            string rows_prog4 = "";
            // Program 4 yields thirteen rows; the loop is the same as for the other programs,
            // apart from the arrays and the placeholder.
            for (int i = 0; i < program4_age.Length; i++)
            {
                string td_category = "<td>" + program4_age[i] + "</td>";
                string td_data = "<td>" + program4_hours[i] + "</td>";

                string d_tr = "<tr>" + td_category + td_data + "</tr>";
                if (i % 2 != 0)
                {
                    d_tr = "<tr style=\"background-color:#ffee5d;\">" + td_category + td_data + "</tr>";
                }
                rows_prog4 += d_tr;
            }
            html = html.Replace("{prog4}", rows_prog4);

            // ClearWebView then shows the filled template in the TableRows view.
            Layout.ClearWebView(webvResults, html);                   
        }

        private void ShowBenefits()
        {
            // The benefits page goes into webvResults1, while the important notes use webvResults.
            WebView webvBenefits = FindViewById<WebView>(Resource.Id.webvResults1);
            webvBenefits.SetLayerType(LayerType.Hardware, null);
            string html = GetStringValue("darkness_benefits");

            // The page is loaded as UTF-8 HTML with no base URL, and a transparent background lets
            // the activity background show through.
            webvBenefits.LoadDataWithBaseURL(null, html, "text/html; charset=utf-8", "utf-8", null);
            webvBenefits.SetBackgroundColor(Color.Transparent);

            // Long presses are routed to WebviewLongTapProtector, and long-click is also disabled
            // on the view.
            webvBenefits.SetOnLongClickListener(new WebviewLongTapProtector());
            webvBenefits.LongClickable = false;
        }

        private void ShowImportantNotes()
        {
            // Same loading steps as ShowBenefits, but the HTML comes from the
            // lighting_important_notes string.
            WebView webvImportantNotes = FindViewById<WebView>(Resource.Id.webvResults);
            webvImportantNotes.SetLayerType(LayerType.Hardware, null);
            string html = GetStringValue("lighting_important_notes");

            webvImportantNotes.LoadDataWithBaseURL(null, html, "text/html; charset=utf-8", "utf-8", null);
            webvImportantNotes.SetBackgroundColor(Color.Transparent);

            webvImportantNotes.SetOnLongClickListener(new WebviewLongTapProtector());
            webvImportantNotes.LongClickable = false;
        }
    }
}
