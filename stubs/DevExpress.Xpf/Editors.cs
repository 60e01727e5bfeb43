// Stand-in for DevExpress.Xpf.Editors (DevExpress is not served): the editors that src/ uses,
// each done by the nearest WPF control.
using System;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class EditValueChangedEventArgs : EventArgs
    {
    }

    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    public class TextEdit : TextBox
    {
        /// <summary>
        /// Raised with empty arguments here, unlike DevExpress, whose EditValueChangedEventArgs
        /// carries OldValue and NewValue.
        /// </summary>
        public event EditValueChangedEventHandler EditValueChanged;

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs());
        }
    }

    public class PasswordBoxEdit : ContentControl
    {
        private readonly PasswordBox box = new PasswordBox();

        public PasswordBoxEdit()
        {
            Content = box;
        }

        public string Password
        {
            get { return box.Password; }
            set { box.Password = value; }
        }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            IsEditable = true;
        }

        public bool IsTextEditable
        {
            get { return IsEditable; }
            set { IsEditable = value; }
        }
    }

    public class ComboBoxEditItem : ComboBoxItem
    {
    }

    public class ProgressBarEdit : ProgressBar
    {
    }

    public class DateNavigator : Calendar
    {
    }

    public class DateEdit : DatePicker
    {
        public DateTime DateTime
        {
            get { return SelectedDate.GetValueOrDefault(); }
        }
    }
}
