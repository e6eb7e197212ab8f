#!/bin/sh
# Builds the stand-in for the PDF comparison engine into the folder given as $1: java/inetcore.jar,
# reaching Debian's jars through its manifest, and the placeholder plugins/*.zip that
# ProcessConfig.RequiredFiles lists.
set -e
out=$1
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
jars="/usr/share/java/gson.jar /usr/share/java/pdfbox2.jar /usr/share/java/fontbox2.jar /usr/share/java/commons-logging.jar"
javac -nowarn -d "$tmp/classes" -cp "$(echo $jars | tr ' ' ':')" "$(dirname "$0")"/*.java
echo "Class-Path: $jars" > "$tmp/manifest"
mkdir -p "$out/java" "$out/plugins"
jar cfm "$out/java/inetcore.jar" "$tmp/manifest" -C "$tmp/classes" .
for plugin in pdfc processbridge processbridge.pdfc parser.pdf
do
  jar cfM "$out/plugins/$plugin.zip" -C "$tmp" manifest
done
