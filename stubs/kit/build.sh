#!/bin/sh
# build.sh OUTDIR - builds the kit library stand-ins libKitMD2013.a and libm8Api.a with avr-gcc
# (Debian gcc-avr, binutils-avr, avr-libc) into OUTDIR and copies schoolkits.h beside them.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${1:?usage: build.sh OUTDIR}
mkdir -p "$out"
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
flags="-mmcu=atmega8 -DF_CPU=8000000UL -Os -Wall -std=gnu99 -funsigned-char -funsigned-bitfields -fpack-struct -fshort-enums"
avr-gcc $flags -c "$here/kitmd2013.c" -o "$tmp/kitmd2013.o"
avr-gcc $flags -c "$here/m8api.c" -o "$tmp/m8api.o"
rm -f "$out/libKitMD2013.a" "$out/libm8Api.a"
avr-ar rcs "$out/libKitMD2013.a" "$tmp/kitmd2013.o"
avr-ar rcs "$out/libm8Api.a" "$tmp/m8api.o"
cp "$here/schoolkits.h" "$out/schoolkits.h"
