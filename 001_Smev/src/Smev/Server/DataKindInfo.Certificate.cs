using c8d413fbcb3b4a519339b0b0e217c717;

namespace Smev.Server
{
    public partial class DataKindInfo
    {
        /// <summary>
        /// Настройки сертификата вида сведений.
        /// </summary>
        public readonly CertificateSettings CertificateInfo;
    }
}
