/*
 * Checks that Security.Encrypt changes the JSON text and that Security.Decrypt returns it only
 * when given the same password.
 */
using Xunit;

public class SecurityTests
{
    [Fact]
    public void EncryptedTextDecryptsOnlyWithItsPassword()
    {
        string secret = Security.Encrypt("{\"BossCurrency\":12}", "drala");

        Assert.NotEqual("{\"BossCurrency\":12}", secret);
        Assert.Equal("{\"BossCurrency\":12}", Security.Decrypt(secret, "drala"));
        Assert.NotEqual("{\"BossCurrency\":12}", Security.Decrypt(secret, "another"));
    }
}
