// Stand-in for AWSSDK.CognitoIdentityProvider (not served here): a user attribute.
namespace Amazon.CognitoIdentityProvider.Model
{
    /// <summary>
    /// A user attribute: name and value.
    /// </summary>
    public class AttributeType
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
