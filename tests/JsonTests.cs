/*
 * Tests for the JSON string extensions: each reader returns null when the root is the other kind
 * or the text is cut short, numbers read back as double, and toJson writes text that the readers
 * turn back into equal values.
 */
using System.Collections;
using System.Collections.Generic;
using Xunit;

[Collection("scene")]
public class JsonTests {
	[Fact]
	public void readers_give_the_root_they_ask_for_or_null() {
		Scene.fresh();
		Hashtable h = "{\"a\":1.5,\"b\":[true,null,\"x\"]}".hashtableFromJson();
		Assert.Equal(1.5, h["a"]);
		Assert.Equal(new ArrayList { true, null, "x" }, (ArrayList)h["b"]);
		// The integer 3 reads back as the double 3.0.
		Assert.Equal(new ArrayList { 3.0, "y" }, "[3,\"y\"]".arrayListFromJson());
		Assert.Null("{\"a\":1}".arrayListFromJson());
		Assert.Null("[1]".hashtableFromJson());
		Assert.Null("{\"a\":".hashtableFromJson());
	}

	[Fact]
	public void toJson_writes_what_the_readers_read_back() {
		Scene.fresh();
		Hashtable back = new Hashtable { { "n", 2.5 }, { "l", new ArrayList { "s", false } } }.toJson().hashtableFromJson();
		Assert.Equal(2.5, back["n"]);
		Assert.Equal(new ArrayList { "s", false }, (ArrayList)back["l"]);
		Assert.Equal("{\"k\":\"v\"}", new Dictionary<string, string> { { "k", "v" } }.toJson());
		Assert.Equal("{\"d\":0.25}", new Dictionary<string, double> { { "d", 0.25 } }.toJson());
	}
}
