# Sourced by start.sh and test.sh: the environment the program runs in under Mono.
# RUN_DIR holds this run's registry (MONO_REGISTRY_PATH) and work folder.
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN_DIR="${RUN_DIR:-$ROOT/.run}"
export MONO_IOMAP=all
export MONO_REGISTRY_PATH="$RUN_DIR/registry"
# A path with a drive letter, such as C:\Temp, is taken as a folder of that letter here.
export ARCMAP_DRIVES="$RUN_DIR/drives"
# Help.ShowHelp runs this viewer with the help file and topic.
export MONO_HELP_VIEWER="$ROOT/stubs/HtmlHelp/hh.sh"
WORK_DIR="$RUN_DIR/work"
USER_NAME="$(id -un)"

# HKLM\SOFTWARE\SOLLETRO\INTELLEX EXTENSION: HOME_DIR is the shipped home folder, WORK_DIR a writable one,
# PUBMAP NO: the maps are not for publishing, so the wells get their full symbols.
# Create Anno (testAnno) writes its annotation into the file geodatabase C:\Temp\TestGeodatabase.gdb.
KEY_DIR="$MONO_REGISTRY_PATH/LocalMachine/software/solletro/intellex extension"
mkdir -p "$KEY_DIR" "$ARCMAP_DRIVES/C/Temp/TestGeodatabase.gdb" "$WORK_DIR/$USER_NAME/savefiles" "$WORK_DIR/$USER_NAME/MXD Files" "$WORK_DIR/$USER_NAME/Output"
# The parts spell this folder both savefiles and Savefiles, and this file system tells them apart.
[ -e "$WORK_DIR/$USER_NAME/Savefiles" ] || ln -s savefiles "$WORK_DIR/$USER_NAME/Savefiles"
cat > "$KEY_DIR/values.xml" <<XML
<values>
<value name="HOME_DIR" type="string">$ROOT/home</value>
<value name="WORK_DIR" type="string">$WORK_DIR</value>
<value name="PUBMAP" type="string">NO</value>
</values>
XML
