using System.CodeDom.Compiler;

[GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.5.119.9565")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
static class ThisAssembly
{
	internal const bool IsPrerelease = false;
	internal const bool IsPublicRelease = true;
	internal const string AssemblyInformationalVersion = "19.2.11+941f487d2c";
	internal const string AssemblyName = "System.IO.Abstractions";
	internal const string AssemblyTitle = "System.IO.Abstractions";
	internal const string AssemblyVersion = "19.0.0.0";
	internal const string AssemblyFileVersion = "19.2.11.37919";
	internal const string PublicKey = "00240000048000009400000006020000002400005253413100040000010001001160c7a0f907c400c5392975b66d2f3752fb82625d5674d386b83896d4d4ae8d0ef8319ef391fbb3466de0058ad2f361b8f5cb8a32ecb4e908bece5c519387552cedd2ca0250e36b59c6d6dc3dc260ca73a7e27c3add4ae22d5abaa562225d7ba34d427e8f3f52928a46a674deb0208eca7d379aa22712355b91a55a5ce521d2";
	internal const string PublicKeyToken = "96bf224d23c43e59";
	internal const string GitCommitId = "941f487d2c97f0398c21d27583f9c0ceb95b0499";
	internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638169734540000000, global::System.DateTimeKind.Utc);
	internal const string AssemblyConfiguration = "Release";
	internal const string RootNamespace = "System.IO.Abstractions";
}
