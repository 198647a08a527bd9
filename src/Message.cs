/*
 * Holds one message template's title and body and keeps a short preview, HeadLine, derived from
 * the body. Every setter raises PropertyChanged only when the new value differs from the stored
 * one, so assigning an equal value notifies no one.
 */
using System;
using System.ComponentModel;

namespace groupSMS
{
    /// <summary>
    /// Handles the data of a message. Used in Messages.
    /// </summary>
    public class Message : INotifyPropertyChanged
    {
        private string title = "";
        private string content = "";
        private string headLine = "";
        public Message() { }

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                if (title != value)
                {
                    title = value;
                    NotifyPropertyChanged("Title");
                }
            }
        }

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                if (content != value)
                {
                    content = value;
                    NotifyPropertyChanged("Content");
                    // The preview is the body's first line, cut at the first carriage return and
                    // then capped at 30 characters; for example "Meeting at six\r\nBring snacks"
                    // gives "Meeting at six", and a 45-character single line keeps only its first
                    // 30 characters.
                    string tempContent = content;
                    if (tempContent.Contains("\r"))
                    {
                        tempContent = content.Substring(0, content.IndexOf("\r"));
                    }
                    if (tempContent.Length > 30)
                    {
                        HeadLine = tempContent.Substring(0, 30);
                    }
                    else
                    {
                        HeadLine = tempContent;
                    }
                }
            }
        }

        /// <summary>
        /// Can also be set directly, but the next change to Content overwrites it with a freshly
        /// derived preview.
        /// </summary>
        public string HeadLine
        {
            get
            {
                return headLine;
            }
            set
            {
                if (headLine != value)
                {
                    headLine = value;
                    NotifyPropertyChanged("HeadLine");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no listener is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
