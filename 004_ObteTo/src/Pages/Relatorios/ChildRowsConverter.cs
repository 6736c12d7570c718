/*
 * Turns a bound DataRowView into the child rows of a named DataSet relation, so a nested list can
 * bind to a row's related records; conversion runs one way only.
 */
using System;
using System.Data;
using System.Globalization;
using System.Windows.Data;

namespace ObteTo.Pages.Relatorios
{
    public class ChildRowsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DataRowView rowView && parameter is string relationName)
            {
                return rowView.Row.GetChildRows(relationName);
            }
            // Anything other than a row view with a string relation name yields null.
            return null;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
