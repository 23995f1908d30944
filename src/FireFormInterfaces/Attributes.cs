namespace FireFormInterfaces
{
    using System;

    /// <summary>
    /// Names the form type, such as "1099-DIV", that a class belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType)
        {
            FormType = formType;
        }

        public string FormType { get; }
    }

    /// <summary>
    /// Names the tax year that a class belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int year)
        {
            Year = year;
        }

        public int Year { get; }
    }

    /// <summary>
    /// Marks a form model class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataObjectAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the class that stores and loads a form model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataOperationClassAttribute : Attribute
    {
        public DataOperationClassAttribute(Type operationClass)
        {
            OperationClass = operationClass;
        }

        public Type OperationClass { get; }
    }

    /// <summary>
    /// Marks a class that stores and loads form models.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DataOperationsAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a print layout and names the file its PDF is saved under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
