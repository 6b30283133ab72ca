/*
 * Pins the validation, equality and JSON behaviour of the typed path, port and size values.
 * Factories throw an ArgumentException-derived error on bad input, values compare by content, and
 * a serialised value deserialises to an equal one.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Ranorex.Common.Types;
using Xunit;

namespace Ranorex.Common.Tests
{
	public class PathTypesTests
	{
		[Fact]
		public void FileNameRejectsAPathSeparator()
		{
			// A name holding a separator is refused, while a bare name keeps its text as Value.
			Assert.ThrowsAny<ArgumentException>(() => FileName.FromString("a/b.txt"));
			Assert.Equal("report.rxlog", FileName.FromString("report.rxlog").Value);
		}

		[Fact]
		public void AbsoluteFilePathRejectsARelativeString()
		{
			Assert.ThrowsAny<ArgumentException>(() => AbsoluteFilePath.FromString("file.txt"));
			// Whitespace-only input is refused just like a relative name.
			Assert.ThrowsAny<ArgumentException>(() => AbsoluteFilePath.FromString(" "));
		}

		[Fact]
		public void FileNameSurvivesAJsonRoundTrip()
		{
			var name = FileName.FromString("run.rxlog");

			var back = JsonConvert.DeserializeObject<FileName>(JsonConvert.SerializeObject(name));

			Assert.Equal(name, back);
			// The extension read after the round trip includes its leading dot.
			Assert.Equal(".rxlog", back.Extension.Value);
		}

		[Fact]
		public void RelativeDirPathsDifferingOnlyInCaseAreOneHashKey()
		{
			var lower = RelativeDirPath.FromString("reports/run");
			var upper = RelativeDirPath.FromString("Reports/RUN");

			// Equality ignores letter case, and the hash code must agree with it, or the set would
			// keep both entries and Contains would miss.
			Assert.Equal(lower, upper);
			Assert.Single(new HashSet<RelativeDirPath> { lower, upper });
			Assert.Contains(upper, new HashSet<RelativeDirPath> { lower });
		}

		[Fact]
		public void RelativeDirPathKeepsTheDotOfAHiddenDirectory()
		{
			// A leading "./" is dropped, but a dot that begins a name such as ".git" or "..x"
			// stays part of that name.
			Assert.Equal(RelativeDirPath.FromString("./.git"), RelativeDirPath.FromString(".git"));
			Assert.Equal(RelativeDirPath.FromString("./..x"), RelativeDirPath.FromString("..x"));
			Assert.Equal(RelativeDirPath.CurrentDir, RelativeDirPath.FromString("."));
			Assert.Equal(RelativeDirPath.ParentDir, RelativeDirPath.FromString(".."));
		}

		[Fact]
		public void PortAcceptsOnlyTheValidRange()
		{
			Assert.Equal(8081, new Port(8081).Value);
			// The refused values sit just outside the 1 to 65535 port range at each end.
			Assert.ThrowsAny<ArgumentException>(() => new Port(0));
			Assert.ThrowsAny<ArgumentException>(() => new Port(65536));
		}

		[Fact]
		public void BinarySizeParsesUnitsAndRejectsASign()
		{
			// Thousands separators are read, "KiB" counts 1024 so 1.5 KiB is 1536, lower-case "kb"
			// counts 1000 so 2kb is 2000, and a minus sign is refused.
			Assert.Equal(1024L, BinarySize.Parse("1,024 B").Value);
			Assert.Equal(1536L, BinarySize.Parse("1.5 KiB").Value);
			Assert.Equal(2000L, BinarySize.Parse("2kb").Value);
			Assert.ThrowsAny<ArgumentException>(() => BinarySize.Parse("-1 kB"));
		}

		[Fact]
		public void BinarySizeSurvivesAJsonRoundTrip()
		{
			var size = new BinarySize(1234);

			Assert.Equal(size, JsonConvert.DeserializeObject<BinarySize>(JsonConvert.SerializeObject(size)));
		}
	}
}
