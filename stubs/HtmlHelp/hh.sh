#!/usr/bin/env bash
# Stand-in for the Windows HTML Help viewer, which can't be had here. Mono's Help.ShowHelp runs the
# program that MONO_HELP_VIEWER names with "<help file>::/<topic>". The help file here is a folder of
# HTML pages: the topic's page is opened in the desktop's browser, or its path is printed where there is none.
arg="$1"
file="${arg%%::*}"
topic="${arg#*::}"
page="$file/${topic#/}"
if command -v xdg-open >/dev/null; then
    exec xdg-open "$page"
fi
echo "$page"
