#!/usr/bin/env python3
"""Makes the Resource classes (Resource.designer.cs) of the Android projects from their Resources/
folders with Debian's aapt (apt-get install aapt android-framework-res), as Xamarin keeps them.

Both projects' resources are packaged together, as the app packages them, so a name has one id in
both classes; the library's class holds its own names, the app's all of them. Names keep the
spelling the code uses (aapt wants lower-case file names).
Run from anywhere: python3 tools/make-resources.py
"""
import os, re, shutil, subprocess, tempfile

ROOT = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
BASE = os.path.join(ROOT, "EmploymentMobileBaseAndroidUI")
APP = os.path.join(ROOT, "EmploymentMobileMIVELIA", "src", "AndroidUI")
TARGETS = [(BASE, "Employment.Mobile.Base.AndroidUI"), (APP, "Employment.Mobile.MIVELIA.AndroidUI")]
FRAMEWORK = "/usr/share/android-framework-res/framework-res.apk"
KINDS = {"attr": "Attribute"}

def code_spellings():
    names = {}
    for folder, _ in TARGETS:
        for dirpath, _, files in os.walk(folder):
            for f in files:
                if f.endswith(".cs") and f != "Resource.designer.cs":
                    text = open(os.path.join(dirpath, f), encoding="utf-8", errors="replace").read()
                    for kind, name in re.findall(r"(?<!Android\.)Resource\.(\w+)\.(\w+)", text):
                        names[(kind, name.lower())] = name
    return names

def aapt_fields(folders, manifest):
    """(kind, name) -> id of the R.java that aapt makes from these resource folders."""
    with tempfile.TemporaryDirectory() as gen:
        if manifest is None:
            # A library's own manifest: its package alone.
            manifest = os.path.join(gen, "AndroidManifest.xml")
            with open(manifest, "w") as f:
                f.write('<manifest xmlns:android="http://schemas.android.com/apk/res/android" package="library"/>')
        args = ["aapt", "package", "-f", "-m", "--auto-add-overlay", "-J", gen, "-M", manifest, "-I", FRAMEWORK]
        for i, folder in enumerate(folders):
            # Only the resource sub-folders go to aapt (the designer file beside them would not).
            res = os.path.join(gen, "res%d" % i)
            for sub in os.listdir(folder):
                if os.path.isdir(os.path.join(folder, sub)):
                    shutil.copytree(os.path.join(folder, sub), os.path.join(res, sub))
            args += ["-S", res]
        subprocess.run(args, check=True)
        rjava = next(os.path.join(d, f) for d, _, fs in os.walk(gen) for f in fs if f == "R.java")
        text = open(rjava).read()
    fields = {}
    for kind, body in re.findall(r"public static final class (\w+) \{(.*?)\n    \}", text, re.S):
        for name, value in re.findall(r"public static final int (\w+)=(0x[0-9a-f]+);", body):
            fields[(kind, name)] = int(value, 16)
    return fields

def main():
    folders = [os.path.join(f, "Resources") for f, _ in TARGETS if os.path.isdir(os.path.join(f, "Resources"))]
    manifest = os.path.join(APP, "AndroidManifest.xml")
    merged = aapt_fields(folders, manifest)
    spellings = code_spellings()
    for folder, namespace in TARGETS:
        # The library's class has its own names, the app's all of them, with the app's ids.
        own = merged if folder == APP else aapt_fields([os.path.join(folder, "Resources")], None)
        classes = []
        for kind in sorted({k for k, _ in own}):
            csharp_kind = KINDS.get(kind, kind[0].upper() + kind[1:])
            fields = [f"\t\t\tpublic const int {spellings.get((csharp_kind, name.lower()), name)} = {merged[(k, name)]};"
                      for k, name in sorted(own) if k == kind]
            classes.append(f"\t\tpublic partial class {csharp_kind}\n\t\t{{\n" + "\n".join(fields) + "\n\t\t}\n")
        os.makedirs(os.path.join(folder, "Resources"), exist_ok=True)
        out = os.path.join(folder, "Resources", "Resource.designer.cs")
        with open(out, "w") as f:
            f.write("// Made by tools/make-resources.py from the Resources folders with aapt: do not edit.\n")
            f.write(f"namespace {namespace}\n{{\n\tpublic partial class Resource\n\t{{\n" + "\n".join(classes) + "\t}\n}\n")

main()
