/*
 * Feeds hand-written user XML into EvravelUtil.XmlToUser and checks where each element lands in
 * the user object, which bad input is passed over and which one throws.
 */
using System;
using System.Xml;
using Xunit;

public class EvravelUserXmlTests
{
    /// <summary>
    /// Parses the text and returns its root element, the node that XmlToUser is given.
    /// </summary>
    private static XmlNode Node(string xml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    [Fact]
    public void TheLoginReplyIsReadIntoTheUser()
    {
        var user = EvravelUtil.XmlToUser(Node(
            "<user><ID>42</ID><Email>a@b.c</Email><userName>ann</userName><Type>3</Type>" +
            "<ExpirationDate>2027-01-02</ExpirationDate><Timestamp>1700000000000</Timestamp><userkey>k</userkey></user>"));

        Assert.Equal(42, user.ID);
        Assert.Equal("a@b.c", user.Email);
        Assert.Equal("ann", user.userName);
        Assert.Equal("3", user.Type);
        Assert.Equal(new DateTime(2027, 1, 2), user.ExpirationDate);
        Assert.Equal(1700000000000L, user.Timestamp);
        Assert.Equal("k", user.GetType().GetProperty("userkey").GetValue(user));
    }

    [Fact]
    public void AnUnknownElementOrAnUnreadableDateDoesNotStopTheRead()
    {
        // An element with no matching member and a date that cannot be parsed are both skipped:
        // RegistrationDate stays at DateTime.MinValue and the ID after them is still read.
        var user = EvravelUtil.XmlToUser(Node("<user><nickname>x</nickname><RegistrationDate>soon</RegistrationDate><ID>5</ID></user>"));

        Assert.Equal(DateTime.MinValue, user.RegistrationDate);
        Assert.Equal(5, user.ID);
    }

    [Fact]
    public void ANumberFieldThatIsNotANumberFailsTheRead()
    {
        // Unlike a bad date, a non-numeric ID throws a FormatException out of the whole read.
        Assert.Throws<FormatException>(() => EvravelUtil.XmlToUser(Node("<user><ID>abc</ID></user>")));
    }
}
