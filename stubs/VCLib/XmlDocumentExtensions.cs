// Заглушка: замена расширения XmlDocument из библиотеки VCLib, которой нет в этой версии.
using System.Xml;

namespace VCLib.Smev.Utils
{
    /// <summary>
    /// Расширения для XML-документов.
    /// </summary>
    public static class XmlDocumentExtensions
    {
        /// <summary>
        /// Корневой элемент документа.
        /// </summary>
        public static XmlElement GetElement(this XmlDocument document)
        {
            return document.DocumentElement;
        }
    }
}
