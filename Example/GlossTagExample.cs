/*
 * A Windows Forms window that looks up a typed word as a noun in WordNet and, for a chosen sense,
 * lists the synsets linked to it through gloss tags. Pressing the search button or Enter runs
 * Search on the first background worker, which fills the upper list with sense text paired with
 * its SynSet. Selecting an entry runs ShowResults on the second worker, which fills the lower
 * list. Search reads the WordNet directory from the application settings, which ChooseWordNetPath
 * rewrites from a folder picker.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Wnlib;
using WordNetGlossTagLibrary.Net;

namespace Example
{
  public class GlossTagExample : Form
  {
    private System.ComponentModel.IContainer components;

    private Button SearchButton;
    private ListBox SearchResults;
    private TextBox textBox1;
    private ListBox ConnectedTerms;
    private ProgressBar pBar1;
    private System.ComponentModel.BackgroundWorker backgroundWorker1;
    private System.ComponentModel.BackgroundWorker backgroundWorker2;
    private FolderBrowserDialog folderBrowserDialog1;
    private Button button1;

    public GlossTagExample()
    {
      InitializeComponent();
      // The marquee bar stays hidden until a worker starts; each start shows it and each
      // completion handler hides it again.
      pBar1.Style = ProgressBarStyle.Marquee;
      pBar1.MarqueeAnimationSpeed = 30;
      pBar1.Visible = false;
      // Only the DoWork handlers are wired here; the completion handlers are wired in
      // InitializeComponent.
      backgroundWorker1.DoWork += Search;
      backgroundWorker2.DoWork += ShowResults;
      folderBrowserDialog1.Description = "Please select path to WordNet directory";
    }

    private void ChooseWordNetPath()
    {
      // Cancelling the folder picker closes the whole window, not just the dialog.
      if (folderBrowserDialog1.ShowDialog() == DialogResult.Cancel)
      {
        Close();
        return;  
      }
      
      // Both keys must already exist in appSettings, because the indexer yields null for a missing
      // key. Paths are built under the chosen folder, so C:\WN gives C:\WN\dict\ and
      // C:\WN\glosstag\standoff\.
      var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
      var currentConfig = configFile.AppSettings.Settings; //get actual app.config settings
      
      currentConfig["wordNetDirectory"].Value = folderBrowserDialog1.SelectedPath + "\\dict\\"; //modify app.config settings
      currentConfig["glossTagStandoffDirectory"].Value =  folderBrowserDialog1.SelectedPath + "\\glosstag\\standoff\\"; //modify app.config settings
      configFile.Save(ConfigurationSaveMode.Modified);  
      // Refreshing makes later reads through ConfigurationManager see the saved values instead of
      // the cached section.
      ConfigurationManager.RefreshSection("appSettings"); //reload section

    }

    private void SearchButtonClick(object sender, EventArgs e)
    {
      pBar1.Show();
      // The button stays disabled until backgroundWorker1_RunWorkerCompleted, so a second click
      // cannot call RunWorkerAsync on the busy worker, which would throw.
      SearchButton.Enabled = false;
      ConnectedTerms.Items.Clear();
      var word = textBox1.Text;
      backgroundWorker1.RunWorkerAsync(word);
    }

    /// <summary>
    /// Runs on the worker thread and returns a list of pairs whose key is the sense's MakeString
    /// text and whose value is the SynSet itself.
    /// </summary>
    private void Search(object sender, System.ComponentModel.DoWorkEventArgs doWorkEventArgs)
    {
      var wrd = doWorkEventArgs.Argument.ToString();
      var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
      var wordNetDirectory = configFile.AppSettings.Settings["wordNetDirectory"].Value;
      new WordNetClasses.WN(wordNetDirectory);

      var schlist = new List<Search>();

      var searchset_found = false;
      SearchSet searchSet = null;

      // Only noun senses are searched here; ShowResults passes each gloss synset's own part of
      // speech instead.
      var pos = "noun"; //Задаем pos 
      GetCoords(wrd, pos, ref searchset_found, ref searchSet, ref schlist);

      var results = new List<KeyValuePair<string, SynSet>>();
      // Flattens the senses of every queued search; GetCoords queues one COORDS search per call.
      foreach (var search in schlist)
      {
        foreach (SynSet sense in search.senses)
        {
          results.Add(new KeyValuePair<string, SynSet>(sense.MakeString(), sense));
        }
      }
      doWorkEventArgs.Result = results;
    }

    /// <summary>
    /// Checks that the word is defined for the part of speech, appends a COORDS search to the
    /// caller's list and reports the set through the ref arguments. A TypeInitializationException
    /// shows its inner message and exits the application.
    /// </summary>
    private static void GetCoords(string wrd, string p, ref bool b, ref SearchSet outss, ref List<Search> list)
    {
      PartOfSpeech pos = PartOfSpeech.of(p);
      try
      {
        var searchSet = WNDB.is_defined(wrd,pos);
        AddSearchFor(wrd, pos, ref list, "COORDS");
        // The flag and set are assigned only on success; when an exception is caught they keep the
        // caller's values.
        b = searchSet.NonEmpty;
        outss = searchSet;
      }
      catch (TypeInitializationException e)
      {
        MessageBox.Show(e.InnerException.Message+" Aplikacja musi zostać zamknięta ze względu na niepoprawną ścieżkę."+
          "Wprowadź poprawną ścieżkę ręcznie w pliku konfiguracyjnym " +
          "lub po następnym uruchomieniu przed pierwszym wywołaniem szukania za pomocą nawigatora.");
        Application.Exit();
      }
      
    }

    private static void AddSearchFor(string wrd, PartOfSpeech pos, ref List<Search> list, string schtype)
    {
      var type = new SearchType(false, schtype);
      var search = new Search(wrd, false, pos, type, 0);
      list.Add(search);
    }

    private void SearchResultIndexChanged(object sender, EventArgs e)
    {
      // The IsBusy check keeps a new selection from restarting the running worker, and the null
      // check skips a cleared selection.
      if (!backgroundWorker2.IsBusy && SearchResults.SelectedItem != null)
      {
        pBar1.Show();
        SearchResults.Enabled = false;
        SearchButton.Enabled = false;
        ConnectedTerms.Items.Clear();
        backgroundWorker2.RunWorkerAsync(SearchResults.SelectedItem);
      }
    }

    private void backgroundWorker1_RunWorkerCompleted(object sender,
                                                      System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      // Items show the Key text while their value is the SynSet, which ShowResults unpacks from
      // the selected pair.
      SearchResults.DataSource = e.Result;
      SearchResults.DisplayMember = "Key";
      SearchResults.ValueMember = "Value";
      SearchButton.Enabled = true;
      pBar1.Hide();
    }

    private void ShowResults(object sender, System.ComponentModel.DoWorkEventArgs doWorkEventArgs)
    {
      var gls = new WordNetGloss();
      var synset = ((KeyValuePair<string, SynSet>) doWorkEventArgs.Argument).Value;
      var schlist = new List<Search>();
      var searchset_found = false;
      var lines = new List<string>();
      SearchSet searchSet = null;
      var timeStart = DateTime.Now;
      // Only the gloss lookup is timed, and that duration becomes the first line shown.
      var results = gls.GetGlossSynSets(synset.hereiam,synset.pos);
      var time = DateTime.Now - timeStart;

      lines.Add("Bazę GlossTag przeszukano w: " + time);
      foreach (var syn in results)
      {
        // Cleared so each pass scans only the searches for the current gloss word.
        schlist.Clear();
        GetCoords(syn.Word, syn.Pos.name, ref searchset_found, ref searchSet, ref schlist);
        foreach (var search in schlist)
        {
          try
          {
            // First throws InvalidOperationException when no sense has the gloss synset's offset;
            // the empty catch then skips that synset.
            var sense = search.senses.Cast<SynSet>().First(n => n.hereiam == syn.Offset);
            var str = String.Format("[Synset: [Offset: {0}]: Words: {1}", sense.hereiam, sense.MakeString());
            lines.Add(str);
          } catch(InvalidOperationException)
          {}

        }
      }
      doWorkEventArgs.Result = lines; 
    }

    private void backgroundWorker2_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      ConnectedTerms.Items.AddRange((e.Result as List<string>).ToArray());
      SearchResults.Enabled = true;
      SearchButton.Enabled = true;
      pBar1.Hide();
    }

    private void textBox1_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return && !backgroundWorker1.IsBusy)
      {
        // Passing nulls is enough because SearchButtonClick never reads its arguments.
        SearchButtonClick(null, null);
      }
    }

    private void button1_Click(object sender, EventArgs e)
    {
      ChooseWordNetPath();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.SearchButton = new System.Windows.Forms.Button();
      this.SearchResults = new System.Windows.Forms.ListBox();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.ConnectedTerms = new System.Windows.Forms.ListBox();
      this.pBar1 = new System.Windows.Forms.ProgressBar();
      this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
      this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
      this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
      this.button1 = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // SearchButton
      // 
      this.SearchButton.Location = new System.Drawing.Point(243, 15);
      this.SearchButton.Margin = new System.Windows.Forms.Padding(4);
      this.SearchButton.Name = "SearchButton";
      this.SearchButton.Size = new System.Drawing.Size(100, 28);
      this.SearchButton.TabIndex = 0;
      this.SearchButton.Text = "Znajdź";
      this.SearchButton.UseVisualStyleBackColor = true;
      this.SearchButton.Click += new System.EventHandler(this.SearchButtonClick);
      // 
      // SearchResults
      // 
      this.SearchResults.FormattingEnabled = true;
      this.SearchResults.HorizontalScrollbar = true;
      this.SearchResults.ItemHeight = 16;
      this.SearchResults.Location = new System.Drawing.Point(16, 50);
      this.SearchResults.Margin = new System.Windows.Forms.Padding(4);
      this.SearchResults.Name = "SearchResults";
      this.SearchResults.Size = new System.Drawing.Size(1239, 244);
      this.SearchResults.TabIndex = 1;
      this.SearchResults.SelectedIndexChanged += new System.EventHandler(this.SearchResultIndexChanged);
      // 
      // textBox1
      // 
      this.textBox1.Location = new System.Drawing.Point(16, 15);
      this.textBox1.Margin = new System.Windows.Forms.Padding(4);
      this.textBox1.Name = "textBox1";
      this.textBox1.Size = new System.Drawing.Size(217, 22);
      this.textBox1.TabIndex = 2;
      this.textBox1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyUp);
      // 
      // ConnectedTerms
      // 
      this.ConnectedTerms.FormattingEnabled = true;
      this.ConnectedTerms.ItemHeight = 16;
      this.ConnectedTerms.Location = new System.Drawing.Point(16, 303);
      this.ConnectedTerms.Margin = new System.Windows.Forms.Padding(4);
      this.ConnectedTerms.Name = "ConnectedTerms";
      this.ConnectedTerms.Size = new System.Drawing.Size(1239, 276);
      this.ConnectedTerms.TabIndex = 3;
      // 
      // pBar1
      // 
      this.pBar1.Location = new System.Drawing.Point(1155, 20);
      this.pBar1.Name = "pBar1";
      this.pBar1.Size = new System.Drawing.Size(100, 23);
      this.pBar1.TabIndex = 4;
      // 
      // backgroundWorker1
      // 
      this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
      // 
      // backgroundWorker2
      // 
      this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
      // 
      // folderBrowserDialog1
      // 
      this.folderBrowserDialog1.ShowNewFolderButton = false;
      // 
      // button1
      // 
      this.button1.Location = new System.Drawing.Point(351, 15);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(119, 28);
      this.button1.TabIndex = 5;
      this.button1.Text = "Podaj ścieżkę";
      this.button1.UseVisualStyleBackColor = true;
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // GlossTagExample
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1272, 587);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.pBar1);
      this.Controls.Add(this.ConnectedTerms);
      this.Controls.Add(this.textBox1);
      this.Controls.Add(this.SearchResults);
      this.Controls.Add(this.SearchButton);
      this.Margin = new System.Windows.Forms.Padding(4);
      this.Name = "GlossTagExample";
      this.Text = "GlossTagExample";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}
