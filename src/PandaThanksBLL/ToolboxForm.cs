/*
 * Collects Data entries queued by polling threads and, once a second, moves them onto the form.
 * Gifts (giftNumber > 0) are put at the top of the thanks box, and chat lines go at the end of the
 * result box. When saving is on, the lines are also appended to a text file. initOutput must be
 * called after construction to set the file path and start the refresh thread. add2OutputList
 * queues entries only while PandaThanksBLL.isUseToolBox is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace PandaThanksBLL
{
    public partial class ToolboxForm : Form
    {
        /// <summary>
        /// Static queue shared with the producer threads and emptied by
        /// updateResultTextBoxThreadCore.
        /// </summary>
        public static List<Data> outputList;

        private string saveFolder = "";
        private string saveFileName = "";
        private bool isSaveRecord;

        public ToolboxForm()
        {
            InitializeComponent();
            
            // Building a form replaces the queue, so any entries queued earlier are dropped.
            outputList = new List<Data>();

            this.MaximizeBox = false;
            this.ShowIcon = false;
        }

        public void initOutput(bool isSaveRecord, string saveFolder)
        {
            this.isSaveRecord = isSaveRecord;
            this.saveFolder = saveFolder;

            //get saveFile
            saveFileName = Path.Combine(saveFolder, System.DateTime.Today.ToString("yyyyMMdd") + System.DateTime.Now.ToString("HHmmss") + ".txt");

            updateResultTextBoxThreadStart();
            saveLabel.Text = saveFileName;
        }

        public static void add2OutputList(Data data)
        {
            if (!PandaThanksBLL.isUseToolBox) return;
            // Created on demand so producers can queue entries before any form exists.
            if (outputList == null)
            {
                outputList = new List<Data>();
            }
            outputList.Add(data);
        }

        private void updateResultTextBoxThreadStart()
        {
            // The loop has no exit of its own; it stops only when Invoke throws, for example after
            // the form is disposed, and the catch ends the thread.
            Thread updateResultTextBoxThread = new Thread(new ThreadStart(this.updateResultTextBoxThread));
            updateResultTextBoxThread.Start();
        }

        private void updateResultTextBoxThread()
        {
            try
            {
                while(true)
                {
                    PandaThanksBLL.Log(SetForm.hwnd, "Record");

                    // Invoke runs the core on the UI thread, where the controls may be touched.
                    this.Invoke(new UpdateResultTextBoxDelegate(this.updateResultTextBoxThreadCore));
                    Thread.Sleep(1000);
                }
            }
            catch (Exception) { }
        }

        public delegate void UpdateResultTextBoxDelegate();

        private void updateResultTextBoxThreadCore()
        {
            try
            {
                string outputString = "";

                if (outputList == null) return;

                for (int i = 0; i < outputList.Count; i++)
                {
                    if (outputList[i] != null)
                    {
                        string line = "[" + System.DateTime.Today.ToString("yyyy-MM-dd") + " " + System.DateTime.Now.ToString("HH:mm:ss") + "] " + outputList[i].showString;
                        if (outputList[i].giftNumber > 0)
                        {
                            // Prepending keeps the newest gift at the top.
                            thanksRichTextBox.Text = line + "\r\n" + thanksRichTextBox.Text;
                        }
                        else
                        {
                            resultRichTextBox.Text = resultRichTextBox.Text + (!Common.Common.isEmptyString(resultRichTextBox.Text) ? "\r\n" : "") + line;
                            // Moves the selection to the end of the text.
                            resultRichTextBox.Select(resultRichTextBox.Text.Length, line.Length);
                        }

                        //保存记录
                        outputString += line + "\r\n";

                        // This uses the global PandaThanksBLL.isSaveRecord flag, not the field set
                        // in initOutput, to decide on saving.
                        if (PandaThanksBLL.isSaveRecord)
                        {
                            if (i % 10 == 0 || i == outputList.Count - 1)
                            {
                                //保存位置
                                saveLabel.Text = saveFileName;
                                //保存到文件
                                try
                                {
                                    // Append mode creates the file if needed and adds to it in the
                                    // system's default encoding; if the write fails, outputString
                                    // is kept and those lines go out with the next write.
                                    FileStream fStream = new FileStream(saveFileName, FileMode.Append);
                                    StreamWriter swriter = new StreamWriter(fStream, System.Text.Encoding.Default);
                                    swriter.Write(outputString);
                                    swriter.Close();
                                    fStream.Close();
                                    outputString = "";
                                }
                                catch (Exception) { }
                            }
                        }
                        // Removes the processed entry and steps i back, so the element that shifts
                        // into index i is not skipped.
                        outputList.RemoveAt(i--);
                    }
                }
            }
            catch (Exception) { }
        }

        private void ToolboxForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears the global reference so that a new toolbox form can be opened.
            PandaThanksBLL.toolBoxForm = null;
        }
    }
}
