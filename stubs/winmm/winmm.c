/*
 * Stand-in for Windows' MCI sound device (winmm.dll: mciSendString, mciGetErrorString).
 * Mono loads this libwinmm.so from beside the .exe for [DllImport("winmm.dll")]; with
 * CharSet.Auto the strings arrive as UTF-8 char*. It keeps the state of each device opened
 * under an alias (type MPEGVideo, an MP3 file), reads the length from the MP3 frame headers,
 * advances the position with the clock while playing and stops at the end. It plays no sound.
 * Build: gcc -shared -fPIC -O2 -o <outdir>/libwinmm.so stubs/winmm/winmm.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define MCIERR_UNRECOGNIZED_KEYWORD 259
#define MCIERR_UNRECOGNIZED_COMMAND 261
#define MCIERR_INVALID_DEVICE_NAME 263
#define MCIERR_PARAM_OVERFLOW 268
#define MCIERR_BAD_INTEGER 270
#define MCIERR_MISSING_PARAMETER 273
#define MCIERR_FILE_NOT_FOUND 275
#define MCIERR_OUTOFRANGE 282
#define MCIERR_DUPLICATE_ALIAS 289
#define MCIERR_MISSING_DEVICE_NAME 292
#define MCIERR_BAD_TIME_FORMAT 293
#define MCIERR_INVALID_FILE 304

#define MAX_TOKENS 16

enum { MODE_STOPPED, MODE_PLAYING, MODE_PAUSED };

struct device {
	char *alias;
	unsigned length;	/* ms */
	unsigned position;	/* ms, at the time play started when playing */
	double play_start;	/* clock ms when play started */
	int mode;
	int volume;
	struct device *next;
};

static struct device *devices;

static const struct { int code; const char *text; } messages[] = {
	{ 0, "The specified command was carried out." },
	{ MCIERR_UNRECOGNIZED_KEYWORD, "The driver cannot recognize the specified command parameter." },
	{ MCIERR_UNRECOGNIZED_COMMAND, "The driver cannot recognize the specified command." },
	{ MCIERR_INVALID_DEVICE_NAME, "The specified device is not open or is not recognized by MCI." },
	{ MCIERR_PARAM_OVERFLOW, "The output string was too large to fit in the return buffer." },
	{ MCIERR_BAD_INTEGER, "The specified integer is invalid for this command." },
	{ MCIERR_MISSING_PARAMETER, "The specified command requires a parameter." },
	{ MCIERR_FILE_NOT_FOUND, "Cannot find the specified file." },
	{ MCIERR_OUTOFRANGE, "The specified parameter is out of range for the specified command." },
	{ MCIERR_DUPLICATE_ALIAS, "The specified alias is already being used in this application." },
	{ MCIERR_MISSING_DEVICE_NAME, "The specified command requires an alias, file, driver, or device name." },
	{ MCIERR_BAD_TIME_FORMAT, "The specified value for the time format is invalid." },
	{ MCIERR_INVALID_FILE, "The specified file cannot be played on the specified MCI device." },
};

static double NowMs(void) {
	struct timespec ts;
	clock_gettime( CLOCK_MONOTONIC, &ts );
	return ts.tv_sec * 1000.0 + ts.tv_nsec / 1000000.0;
}

/* Splits the command at blanks; a double-quoted part is one token without its quotes. */
static int Tokenize( char *s, char **tokens ) {
	int count = 0;
	while ( *s ) {
		while ( *s == ' ' || *s == '\t' ) {
			s++;
		}
		if ( !*s ) {
			break;
		}
		if ( count == MAX_TOKENS ) {
			return -1;
		}
		if ( *s == '"' ) {
			tokens[count++] = ++s;
			while ( *s && *s != '"' ) {
				s++;
			}
		} else {
			tokens[count++] = s;
			while ( *s && *s != ' ' && *s != '\t' ) {
				s++;
			}
		}
		if ( *s ) {
			*s++ = '\0';
		}
	}
	return count;
}

/*
 * Length in whole ms of the MPEG audio Layer III frames of an MP3 file: an ID3v2 tag is
 * skipped, whole frames are counted until something that is not a frame like the first one
 * (an ID3v1 tag, garbage, a last frame cut short), and frames x samples per frame x 1000 /
 * sampling rate is truncated, as the MP3 library stand-in (EXAudio) counts the play time.
 * Returns -1 when there is no frame.
 */
static long Mp3Length( FILE *file ) {
	static const int bitrates_v1[16] = { 0, 32, 40, 48, 56, 64, 80, 96, 112, 128, 160, 192, 224, 256, 320, 0 };
	static const int bitrates_v2[16] = { 0, 8, 16, 24, 32, 40, 48, 56, 64, 80, 96, 112, 128, 144, 160, 0 };
	static const int rates[3] = { 44100, 48000, 32000 };
	unsigned char *data;
	long size, pos = 0, frames = 0;
	int first_b1 = 0, first_rate_index = 0, rate = 0, samples = 0;

	if ( fseek( file, 0, SEEK_END ) != 0 || ( size = ftell( file ) ) < 0 ) {
		return -1;
	}
	rewind( file );
	data = malloc( size + 1 );
	if ( !data || fread( data, 1, size, file ) != (size_t)size ) {
		free( data );
		return -1;
	}

	while ( pos + 10 <= size && memcmp( data + pos, "ID3", 3 ) == 0 ) {
		unsigned char *h = data + pos;
		pos += ( h[5] & 0x10 ? 20 : 10 ) + ( ( h[6] & 0x7F ) << 21 | ( h[7] & 0x7F ) << 14 |
			( h[8] & 0x7F ) << 7 | ( h[9] & 0x7F ) );
	}

	while ( pos + 4 <= size ) {
		unsigned char *h = data + pos;
		int version = ( h[1] >> 3 ) & 3;	/* 0: MPEG-2.5, 2: MPEG-2, 3: MPEG-1 */
		int layer = ( h[1] >> 1 ) & 3;		/* 1: Layer III */
		int bitrate_index = h[2] >> 4;
		int rate_index = ( h[2] >> 2 ) & 3;
		long length;
		if ( h[0] != 0xFF || ( h[1] & 0xE0 ) != 0xE0 || version == 1 || layer != 1 ||
			bitrate_index == 0 || bitrate_index == 15 || rate_index == 3 ) {
			break;
		}
		if ( frames > 0 && ( ( h[1] & 0xFE ) != ( first_b1 & 0xFE ) || rate_index != first_rate_index ) ) {
			break;
		}
		if ( version == 3 ) {
			rate = rates[rate_index];
			samples = 1152;
			length = 144000L * bitrates_v1[bitrate_index] / rate;
		} else {
			rate = rates[rate_index] >> ( version == 2 ? 1 : 2 );
			samples = 576;
			length = 72000L * bitrates_v2[bitrate_index] / rate;
		}
		length += ( h[2] >> 1 ) & 1;
		if ( pos + length > size ) {
			break;
		}
		if ( frames++ == 0 ) {
			first_b1 = h[1];
			first_rate_index = rate_index;
		}
		pos += length;
	}
	free( data );
	if ( rate == 0 ) {
		return -1;
	}
	return (long)( (long long)frames * samples * 1000 / rate );
}

static struct device *FindDevice( const char *alias ) {
	struct device *d;
	for ( d = devices; d; d = d->next ) {
		if ( strcasecmp( d->alias, alias ) == 0 ) {
			return d;
		}
	}
	return NULL;
}

/* Brings a playing device up to the clock; at the end it stops with the position at the length. */
static unsigned Position( struct device *d ) {
	if ( d->mode == MODE_PLAYING ) {
		double now = NowMs();
		double position = d->position + ( now - d->play_start );
		if ( position >= d->length ) {
			d->position = d->length;
			d->mode = MODE_STOPPED;
		} else {
			return (unsigned)position;
		}
	}
	return d->position;
}

static void Hold( struct device *d ) {
	d->position = Position( d );
}

static int Reply( char *buffer, int size, const char *text ) {
	if ( !buffer || size <= 0 ) {
		return 0;
	}
	if ( (int)strlen( text ) >= size ) {
		buffer[0] = '\0';
		return MCIERR_PARAM_OVERFLOW;
	}
	strcpy( buffer, text );
	return 0;
}

static int ParseNumber( const char *text, unsigned *value ) {
	char *end;
	unsigned long n;
	if ( *text < '0' || *text > '9' ) {
		return MCIERR_BAD_INTEGER;
	}
	n = strtoul( text, &end, 10 );
	if ( *end || n > 0xFFFFFFFFUL ) {
		return MCIERR_BAD_INTEGER;
	}
	*value = (unsigned)n;
	return 0;
}

/* open "<path>" [type MPEGVideo] [alias <name>] */
static int Open( char **t, int count ) {
	const char *alias = t[1];
	struct device *d;
	FILE *file;
	long length;
	int i;

	for ( i = 2; i < count; i += 2 ) {
		if ( i + 1 >= count ) {
			return MCIERR_MISSING_PARAMETER;
		}
		if ( strcasecmp( t[i], "type" ) == 0 ) {
			if ( strcasecmp( t[i + 1], "mpegvideo" ) != 0 ) {
				return MCIERR_INVALID_DEVICE_NAME;
			}
		} else if ( strcasecmp( t[i], "alias" ) == 0 ) {
			alias = t[i + 1];
		} else {
			return MCIERR_UNRECOGNIZED_KEYWORD;
		}
	}
	if ( FindDevice( alias ) ) {
		return MCIERR_DUPLICATE_ALIAS;
	}

	file = fopen( t[1], "rb" );
	if ( !file ) {
		char *p;
		for ( p = t[1]; *p; p++ ) {
			if ( *p == '\\' ) {
				*p = '/';
			}
		}
		file = fopen( t[1], "rb" );
	}
	if ( !file ) {
		return MCIERR_FILE_NOT_FOUND;
	}
	length = Mp3Length( file );
	fclose( file );
	if ( length < 0 ) {
		return MCIERR_INVALID_FILE;
	}

	d = calloc( 1, sizeof( *d ) );
	d->alias = strdup( alias );
	d->length = (unsigned)length;
	d->mode = MODE_STOPPED;
	d->volume = 1000;
	d->next = devices;
	devices = d;
	return 0;
}

static int Close( struct device *d ) {
	struct device **p;
	for ( p = &devices; *p != d; p = &( *p )->next ) {
	}
	*p = d->next;
	free( d->alias );
	free( d );
	return 0;
}

static int Status( struct device *d, char **t, int count, char *buffer, int size ) {
	char text[16];
	if ( count < 3 ) {
		return MCIERR_MISSING_PARAMETER;
	}
	if ( count > 3 ) {
		return MCIERR_UNRECOGNIZED_KEYWORD;
	}
	if ( strcasecmp( t[2], "ready" ) == 0 ) {
		return Reply( buffer, size, "true" );
	} else if ( strcasecmp( t[2], "mode" ) == 0 ) {
		Position( d );
		return Reply( buffer, size, d->mode == MODE_PLAYING ? "playing" : d->mode == MODE_PAUSED ? "paused" : "stopped" );
	} else if ( strcasecmp( t[2], "position" ) == 0 ) {
		snprintf( text, sizeof( text ), "%u", Position( d ) );
		return Reply( buffer, size, text );
	} else if ( strcasecmp( t[2], "length" ) == 0 ) {
		snprintf( text, sizeof( text ), "%u", d->length );
		return Reply( buffer, size, text );
	}
	return MCIERR_UNRECOGNIZED_KEYWORD;
}

/* set <a> time format ms */
static int Set( char **t, int count ) {
	if ( count == 5 && strcasecmp( t[2], "time" ) == 0 && strcasecmp( t[3], "format" ) == 0 ) {
		if ( strcasecmp( t[4], "ms" ) == 0 || strcasecmp( t[4], "milliseconds" ) == 0 ) {
			return 0;
		}
		return MCIERR_BAD_TIME_FORMAT;
	}
	return count < 3 ? MCIERR_MISSING_PARAMETER : MCIERR_UNRECOGNIZED_KEYWORD;
}

/* seek <a> to <ms>: stops the device there */
static int Seek( struct device *d, char **t, int count ) {
	unsigned position;
	int ret;
	if ( count != 4 || strcasecmp( t[2], "to" ) != 0 ) {
		return count < 4 ? MCIERR_MISSING_PARAMETER : MCIERR_UNRECOGNIZED_KEYWORD;
	}
	if ( ( ret = ParseNumber( t[3], &position ) ) != 0 ) {
		return ret;
	}
	if ( position > d->length ) {
		return MCIERR_OUTOFRANGE;
	}
	d->position = position;
	d->mode = MODE_STOPPED;
	return 0;
}

/* setaudio <a> volume to <0..1000> */
static int SetAudio( struct device *d, char **t, int count ) {
	unsigned volume;
	int ret;
	if ( count != 5 || strcasecmp( t[2], "volume" ) != 0 || strcasecmp( t[3], "to" ) != 0 ) {
		return count < 5 ? MCIERR_MISSING_PARAMETER : MCIERR_UNRECOGNIZED_KEYWORD;
	}
	if ( ( ret = ParseNumber( t[4], &volume ) ) != 0 ) {
		return ret;
	}
	if ( volume > 1000 ) {
		return MCIERR_OUTOFRANGE;
	}
	d->volume = (int)volume;
	return 0;
}

static int Execute( char **t, int count, char *buffer, int size ) {
	static const char *verbs[] = { "open", "close", "status", "set", "seek", "play", "pause", "stop", "capability", "setaudio" };
	struct device *d;
	size_t i;
	for ( i = 0; count > 0 && i < sizeof( verbs ) / sizeof( verbs[0] ); i++ ) {
		if ( strcasecmp( t[0], verbs[i] ) == 0 ) {
			break;
		}
	}
	if ( count == 0 || i == sizeof( verbs ) / sizeof( verbs[0] ) ) {
		return MCIERR_UNRECOGNIZED_COMMAND;
	}
	if ( count == 1 ) {
		return MCIERR_MISSING_DEVICE_NAME;
	}
	if ( strcasecmp( t[0], "open" ) == 0 ) {
		return Open( t, count );
	}
	d = FindDevice( t[1] );
	if ( !d ) {
		return MCIERR_INVALID_DEVICE_NAME;
	}
	if ( strcasecmp( t[0], "close" ) == 0 || strcasecmp( t[0], "play" ) == 0 ||
		strcasecmp( t[0], "pause" ) == 0 || strcasecmp( t[0], "stop" ) == 0 ) {
		if ( count > 2 ) {
			return MCIERR_UNRECOGNIZED_KEYWORD;
		}
	}
	if ( strcasecmp( t[0], "close" ) == 0 ) {
		return Close( d );
	} else if ( strcasecmp( t[0], "status" ) == 0 ) {
		return Status( d, t, count, buffer, size );
	} else if ( strcasecmp( t[0], "set" ) == 0 ) {
		return Set( t, count );
	} else if ( strcasecmp( t[0], "seek" ) == 0 ) {
		return Seek( d, t, count );
	} else if ( strcasecmp( t[0], "play" ) == 0 ) {
		Hold( d );
		d->mode = MODE_PLAYING;
		d->play_start = NowMs();
		return 0;
	} else if ( strcasecmp( t[0], "pause" ) == 0 ) {
		Hold( d );
		if ( d->mode == MODE_PLAYING ) {
			d->mode = MODE_PAUSED;
		}
		return 0;
	} else if ( strcasecmp( t[0], "stop" ) == 0 ) {
		Hold( d );
		d->mode = MODE_STOPPED;
		return 0;
	} else if ( strcasecmp( t[0], "capability" ) == 0 ) {
		if ( count == 4 && strcasecmp( t[2], "can" ) == 0 && strcasecmp( t[3], "play" ) == 0 ) {
			return Reply( buffer, size, "true" );
		}
		return count < 3 ? MCIERR_MISSING_PARAMETER : MCIERR_UNRECOGNIZED_KEYWORD;
	}
	return SetAudio( d, t, count );
}

/* Returns 0 on success or an MCI error code; a reply goes into buffer (size in chars). */
int mciSendString( const char *command, char *buffer, int size, void *callback ) {
	char *copy;
	char *tokens[MAX_TOKENS];
	int count, ret;
	(void)callback;

	if ( buffer && size > 0 ) {
		buffer[0] = '\0';
	}
	if ( !command ) {
		return MCIERR_UNRECOGNIZED_COMMAND;
	}
	copy = strdup( command );
	count = Tokenize( copy, tokens );
	ret = count < 0 ? MCIERR_UNRECOGNIZED_KEYWORD : Execute( tokens, count, buffer, size );
	free( copy );
	return ret;
}

/* Writes a short message for an MCI error code; returns non-zero when the code is known. */
int mciGetErrorString( int error, char *buffer, int size ) {
	size_t i;
	if ( !buffer || size <= 0 ) {
		return 0;
	}
	buffer[0] = '\0';
	for ( i = 0; i < sizeof( messages ) / sizeof( messages[0] ); i++ ) {
		if ( messages[i].code == error ) {
			snprintf( buffer, size, "%s", messages[i].text );
			return 1;
		}
	}
	return 0;
}
