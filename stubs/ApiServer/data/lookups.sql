CREATE TABLE summary (id INTEGER PRIMARY KEY, hash TEXT);
INSERT INTO summary (hash) VALUES ('');
