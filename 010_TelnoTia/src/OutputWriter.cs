/*
 * Redirects Console output into a WPF TextBox by posting each written character to the UI
 * dispatcher, so that background-thread writes can update the box.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace TelnoTia
{
    /// <summary>
    /// Class that redirects the Console out stream to the Output textbox
    /// </summary>
    public class OutputWriter : TextWriter
    {
        TextBox _output;

        public OutputWriter(TextBox output)
        {
            _output = output;
        }

        public override void Write(char value)
        {
            base.Write(value);

            // BeginInvoke queues the append without blocking the writing thread, which may be a
            // background worker.
            Application.Current.Dispatcher.BeginInvoke(new Action(
                delegate()
                {
                    _output.AppendText(value.ToString());
                    _output.ScrollToEnd();
                }));
        }

        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
