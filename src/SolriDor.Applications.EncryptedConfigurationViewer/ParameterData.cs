using SolriDor.Libraries.ParamGate.Attributes;
namespace SolriDor.Applications.EncryptedConfigurationViewer
{
    public class ParameterData
    {
        /// <summary>
        /// The default parameter, so the path can be passed without a name; the file must exist for
        /// parsing to succeed.
        /// </summary>
        [ OptionalParameter( IsDefault = true ) ]
        [ FilesystemParameter( VerifyExists = true ) ]
        public string ConfigurationPath
        {
            get;
            set;
        }
    }
}
